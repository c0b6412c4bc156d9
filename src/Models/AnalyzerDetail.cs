/*
 * Pairs an analyzer name with an integer progress value. For Name "Foo", ToString gives
 * "DetailFoo".
 */
using System;

namespace Zenletia.AssessmentWizard.Models
{
    public class AnalyzerDetail
    {
        public string Name { get; set; }
        public int Progress { get; set; }

        public override string ToString()
        {
            return "Detail" + Name;
        }
    }
}

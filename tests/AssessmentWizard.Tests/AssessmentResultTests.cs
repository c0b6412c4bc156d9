/*
 * Checks how AssessmentResultManagement turns the technologies that the management service
 * detected into result items. SetupResultsItems builds one item per detected technology, and
 * SetupTechnologies then orders them with inventory matches first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Practices.Prism.Events;
using Mobilize.Assessment.TechnologyDetector.DTOs;
using Xunit;
using Zenletia.AssessmentWizard.Services;
using Zenletia.AssessmentWizard.Utilities;

namespace Zenletia.AssessmentWizard.Tests
{
    public class AssessmentResultTests
    {
        private readonly AssessmentBuilder builder = new AssessmentBuilder(new EventAggregator());

        [Fact]
        public void TechnologiesFoundInTheInventoryAreListedFirst()
        {
            var service = builder.AssessmentManagementService;
            // A single Visual Basic file in the inventory should make that language the only one
            // detected.
            service.SetupLanguagesInventory(new Dictionary<string, IEnumerable<string>> { { ".vb", new[] { "Module1.vb" } } });
            var results = new AssessmentResultManagement();

            var items = results.SetupResultsItems(service);
            var ordered = results.SetupTechnologies();

            Assert.Equal(service.SourceCodeDetected.Count, items.Count);
            Assert.Equal(new[] { "Visual Basic .NET" }, items.Where(i => i.SourceCodeDetected).Select(i => i.Name));
            Assert.Equal("Visual Basic .NET", ordered.First().Name);
            // Every item after the first is flagged as not found in the source.
            Assert.All(ordered.Skip(1), i => Assert.True(i.NotSourceCodeDetected));
        }

        [Fact]
        public void AMalformedUriStoresNoItems()
        {
            var service = builder.AssessmentManagementService;
            service.SourceCodeDetected = new List<Technology> { new Technology { Name = "C#", Uri = "not a uri" } };
            var results = new AssessmentResultManagement();

            // The Uri is parsed while the items are built, so a bad one throws before
            // SourceTechnologiesDetected is assigned, and that property stays null.
            Assert.Throws<UriFormatException>(() => results.SetupResultsItems(service));
            Assert.Null(results.SourceTechnologiesDetected);
        }
    }
}

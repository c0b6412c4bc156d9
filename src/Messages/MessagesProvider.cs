/*
 * Holds the texts that the XAML views show. The views bind to the application resource
 * MessagesProvider and read one property of its Messages object per text. The texts are fixed
 * English strings.
 */
namespace Zenletia.AssessmentWizard.Messages
{
    /// <summary>
    /// Binding source for the views' texts: each view reads a path such as Messages.Login_Connect
    /// from the MessagesProvider application resource, so renaming a property here breaks that
    /// binding only at run time, leaving the text empty, not at compile time.
    /// </summary>
    public class MessagesProvider
    {
        /// <summary>
        /// Get-only and created with the provider, so every binding through one provider reads the
        /// same WizardMessages object.
        /// </summary>
        public WizardMessages Messages { get; } = new WizardMessages();
    }

    /// <summary>
    /// Each property is expression-bodied and returns its literal on every read; since no value
    /// ever changes, the class raises no change notifications and needs none.
    /// </summary>
    public class WizardMessages
    {
        public string Welcome_Wizard_Primary => "Welcome to the Assessment Wizard. It helps you assess the source code of your solution and share the results with the studio.";
        public string Assessment_Wizard_Granted => "With the Assessment Wizard you can:";
        /// <summary>
        /// Item1, Bolded and Item2 make one sentence whose middle part is meant to stand out:
        /// "Select the folder that holds your source code and check that...". The parts carry no
        /// spaces at their edges, so whatever joins them must put the spaces between them.
        /// </summary>
        public string Assessment_Wizard_Granted_Item1 => "Select the folder that holds your";
        public string Assessment_Wizard_Granted_Bolded => "source code";
        public string Assessment_Wizard_Granted_Item2 => "and check that the code scanners are ready to run on it.";
        /// <summary>
        /// Same pattern: Item3, Bolded_1 and Item4 read as "Run the scanners and see the
        /// technologies found in your code."
        /// </summary>
        public string Assessment_Wizard_Granted_Item3 => "Run the scanners and see the";
        public string Assessment_Wizard_Granted_Bolded_1 => "technologies found";
        public string Assessment_Wizard_Granted_Item4 => "in your code.";
        /// <summary>
        /// Item5, Bolded_2 and Item6 likewise read as one sentence ending "upload them to the
        /// studio for a full review."
        /// </summary>
        public string Assessment_Wizard_Granted_Item5 => "Zip the reports to open them on this computer or";
        public string Assessment_Wizard_Granted_Bolded_2 => "upload them to the studio";
        public string Assessment_Wizard_Granted_Item6 => "for a full review.";

        public string Stuff_Conecct_Assessment_Service => "Sign in with your studio account to connect the Assessment Wizard to the studio.";
        public string Assessment_User_Password => "Email and password";
        /// <summary>
        /// Unlike the split sentences above, this part keeps its trailing space, so it joins
        /// directly with the text of Wizard_Complete_TermsAndCondition.
        /// </summary>
        public string Agree_Text => "I agree to the ";
        public string Wizard_Complete_TermsAndCondition => "terms and conditions";
        public string Login_Connect => "Sign in";

        public string What_Draw_Assessment => "The Assessment Wizard runs code scanners on the source code folder you select.";
        public string Assessment_What_Drawn => "The scanners list the technologies found, and their reports are zipped for you to open locally or upload to the studio.";
        public string Will_Analyzed_Tools => "About the analysis";
        public string Assessment_What_Will_Analyzed => "What will be analyzed";
        public string Will_Analyzed_Tools_Description => "The source files in the selected folder, the projects they belong to and the technologies they use.";
        public string Assessment_What_Will_Not_Analyzed => "What will not be analyzed";
        public string What_Will_Not_Tools => "Files outside the selected folder, and files written with technologies that the scanners do not support.";
        /// <summary>
        /// Ends with a comma and a space so that Supported_Tools_Link can follow it as the rest of
        /// the sentence.
        /// </summary>
        public string Supported_Tools => "To see which technologies can be analyzed, ";
        public string Supported_Tools_Link => "check the supported technologies";
        public string What_Draw_Analyze_Assessment => "The reports are saved on this computer.";
        public string What_Approve_Draw_Privacy_Assessment => "They are sent to the studio only if you choose to upload them. Please accept the terms and conditions to continue.";
        public string Accept_Draw_Privacy_Analysis => "I agree to the terms and conditions";
        public string Accept_Draw_Terms_Analysis_Part1 => "By starting the assessment you confirm that you are allowed to scan this source code.";
        public string Accept_Draw_Terms_Analysis_Part2 => "For more details, read the";
        public string Accept_Draw_Disclaimer_Analysis => "The Assessment Wizard only reads your source code; it does not change it.";
        public string Draw_Assessment => "Start assessment";

        /// <summary>
        /// Texts of the requirements check page: title, description, the four column headers and
        /// the three buttons.
        /// </summary>
        public string Wizard_Dependency_Check_Title => "Checking the code scanners";
        public string Wizard_Dependency_Check_Description => "The Assessment Wizard checks that each code scanner has what it needs to run on this computer.";
        public string Wizard_Dependency_Check_Header_Analyzers => "Scanner";
        public string Wizard_Dependency_Check_Header_Dependencies => "Dependencies";
        public string Wizard_Dependency_Check_Header_Details => "Details";
        public string Wizard_Dependency_Check_Details_Button => "How to fix";
        public string Wizard_Dependency_Check_Header_Status => "Status";
        public string Wizard_Dependency_Check_Rerun_Button => "Check again";
        public string Wizard_Dependency_Check_Continue_Button => "Continue";

        /// <summary>
        /// Texts of the dialog that lists the scanners that will still run when some cannot.
        /// </summary>
        public string Modal_Execute_Dependency_Check_Title => "Some scanners cannot run";
        public string Modal_Execute_Dependency_Check_Description => "Some code scanners are missing what they need and will be skipped. The scanners below will be run.";
        public string Modal_Execute_Dependency_Check_Header_Name => "Scanner";
        public string Modal_Execute_Dependency_Check_Header_Result => "Result";

        public string Modal_Analysis_Warning_Title => "The solution may not be compiled";
        public string Modal_Analysis_Warning_Description => "Some scanners give better results when the solution has been compiled, and without it some dependencies may not be found. Do you want to continue anyway?";
        public string Modal_Analysis_Warning_No_Button => "No";
        /// <summary>
        /// Read together as "To learn how to compile your solution first: get the build tools".
        /// </summary>
        public string How_Prepare_First_Part => "To learn how to compile your solution first:";
        public string How_Prepare_Second_Part => "get the build tools";

        /// <summary>
        /// The number suffixes do not give the reading order: the sentence runs MsBuild1, MsBuild3,
        /// MsBuild2, as in "The build tools are missing on this computer; to install them, open the
        /// download page."
        /// </summary>
        public string Dependency_Check_Missing_MsBuild1 => "The build tools";
        public string Dependency_Check_Missing_MsBuild3 => "are missing on this computer; to install them, open the";
        public string Dependency_Check_Missing_MsBuild2 => "download page.";

        public string Supported_Technologies_Makes_Title => "Supported technologies";
        public string Supported_Technologies_Makes_Description => "The Assessment Wizard can find and analyze code written with the technologies below.";
        public string Supported_Technologies_Want_Analyze => "Want to analyze something else?";
        public string Supported_Technologies_Analysis_Note_Intro => "If your technology is not listed, the documentation explains what can be analyzed.";
        public string Supported_Technologies_Analysis_Note_Text => "Read the Assessment Wizard documentation";
        /// <summary>
        /// Holds a web address rather than display text; the other two Note properties are the
        /// wording around it.
        /// </summary>
        public string Supported_Technologies_Analysis_Note_Link => "https://www.vendor.example/assessment-wizard-documentation";

        /// <summary>
        /// Texts of the completion page, including the headers of its table of scanners that were
        /// run.
        /// </summary>
        public string Assessment_Completed_Correctly => "The assessment is complete.";
        public string Assessment_Review_Reports => "Review the reports below, or open the report folder to find the zipped results.";
        public string Assessment_Executed_Tools => "Scanners run";
        public string Assessment_Executed_Tool_Table_Header_Name => "Scanner";
        public string Assessment_Executed_Tool_Table_Header_Reports => "Reports";
        public string Assessment_Executed_Tool_Table_Header_Button_Reports => "View report";
        public string Assessment_Executed_Tool_Table_Header_Results => "Result";
        public string Tool_MsBuild_Build => "Some projects were not built because the build tools are missing.";
        public string Click_Report_Folder => "Open report folder";
    }
}

/*
 * Wizard page that only shows text. Its constructor sets the step description and two info blocks
 * from the localized strings keyed by DoneStrings, and the page overrides no step handling.
 */
using Selvinex.Common;
using Selvinex.WPF;

namespace FirmwareUpdater.Steps
{
    public partial class Done : WizardPage
    {                                
        public Done() : base()
        {
            InitializeComponent();
            Description = Localizer.GetString(DoneStrings.StepTitle);
            wpfTextBlockInfo1.Text = Localizer.GetString(DoneStrings.StepInfo1);
            wpfTextBlockInfo2.Text = Localizer.GetString(DoneStrings.StepInfo2);
        }
    }

    enum DoneStrings
    {
        StepTitle,
        StepInfo1,
        StepInfo2
    }
}

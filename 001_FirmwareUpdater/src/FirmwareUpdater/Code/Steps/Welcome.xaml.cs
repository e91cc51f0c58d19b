/*
 * Introductory wizard step that shows a localized title and two info texts. It enables Next as
 * soon as it is prepared, since nothing has to be checked.
 */
using Selvinex.Common;

namespace FirmwareUpdater.Steps
{
    /// <summary>
    /// Schnittstelle: öffentliche Eigenschaften, Methoden und Ereignisse
    /// </summary>
    public partial class Welcome : WizardPage
    {
        /// <summary>
        /// Schnittstellenobjekt
        /// </summary>
        public Welcome()
        {
            InitializeComponent();

            this.Description = Localizer.GetString(WelcomeStrings.StepTitle);
            this.wpfTextBlockInfo1.Text = Localizer.GetString(WelcomeStrings.StepInfo1);
            this.wpfTextBlockInfo2.Text = Localizer.GetString(WelcomeStrings.StepInfo2);
        }

        protected override void OnPrepareStep()
        {
            // Runs after PrepareStep's OnStepReset has disabled Next, and enables it again
            // straight away.
            base.OnStepCompletion();
        }
    }
}

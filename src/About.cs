/*
 * Fills the About dialog's edition, version and build-date labels from VersionLoaders and the
 * executing assembly's metadata when the form is constructed.
 */
using System;
using System.Reflection;
using System.Windows.Forms;
using DatabaseAssessmentTool.Extensions;

namespace DatabaseAssessmentTool
{
    /// <summary>
    /// Shows the program name, edition, version and build date.
    /// </summary>
    public partial class About : Form
    {
        public About()
        {
            // Must run first, because it creates the labels that the following lines set.
            InitializeComponent();

            Assembly assembly = Assembly.GetExecutingAssembly();
            _edition.Text = VersionLoaders.EditionName + " edition";
            _version.Text = "Version " + assembly.GetName().Version;
            _buildDate.Text = "Built " + assembly.GetBuildDate().ToShortDateString();
        }
    }
}

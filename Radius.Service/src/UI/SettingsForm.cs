using System;
using System.Windows.Forms;

namespace Radius.Service.UI {
    /// <summary>
    /// The adapter accounts window: lists, adds, edits and deletes the rows of table ads.
    /// </summary>
    public partial class SettingsForm : Form {
        public SettingsForm() {
            InitializeComponent();
        }

        private void SettingsForm_Load(object sender, EventArgs e) {
            using (new WaitCursor()) {
                adsTableAdapter.Fill(rDataSet.ads);
            }
        }

        private void addButton_Click(object sender, EventArgs e) {
            // Straight into the table: Mono's DataGridView mishandles its own new row (hence AllowUserToAddRows = false)
            // and shows a row made with AddNew twice once it is committed.
            rDataSet.ads.Rows.Add();
            adsBindingSource.Position = adsBindingSource.Count - 1;
        }

        private void deleteButton_Click(object sender, EventArgs e) {
            if (adsBindingSource.Current != null) {
                adsBindingSource.RemoveCurrent();
            }
        }

        private void saveButton_Click(object sender, EventArgs e) {
            try {
                using (new WaitCursor()) {
                    adsDataGridView.EndEdit();
                    adsBindingSource.EndEdit();
                    adsTableAdapter.Update(rDataSet.ads);
                }
            }
            catch (Exception ex) { // e.g. a row without id or password: say so and keep the edits
                MessageBox.Show(this, ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
    }
}

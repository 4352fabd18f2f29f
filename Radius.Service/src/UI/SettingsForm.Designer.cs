namespace Radius.Service.UI {
    partial class SettingsForm {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            this.tabControl = new Radius.Service.UI.TabControlEx();
            this.adsTabPage = new System.Windows.Forms.TabPage();
            this.adsDataGridView = new System.Windows.Forms.DataGridView();
            this.adsBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.rDataSet = new Radius.Service.UI.RDataSet();
            this.adsTableAdapter = new Radius.Service.UI.RDataSetTableAdapters.adsTableAdapter();
            this.toolStrip = new System.Windows.Forms.ToolStrip();
            this.addButton = new System.Windows.Forms.ToolStripButton();
            this.deleteButton = new System.Windows.Forms.ToolStripButton();
            this.saveButton = new System.Windows.Forms.ToolStripButton();
            this.tabControl.SuspendLayout();
            this.adsTabPage.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.adsDataGridView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.adsBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.rDataSet)).BeginInit();
            this.toolStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabControl
            // 
            this.tabControl.Controls.Add(this.adsTabPage);
            this.tabControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControl.Name = "tabControl";
            this.tabControl.SelectedIndex = 0;
            this.tabControl.TabIndex = 0;
            // 
            // adsTabPage
            // 
            this.adsTabPage.Controls.Add(this.adsDataGridView);
            this.adsTabPage.Name = "adsTabPage";
            this.adsTabPage.Text = "Adapters";
            this.adsTabPage.UseVisualStyleBackColor = true;
            // 
            // adsDataGridView
            // 
            this.adsDataGridView.AllowUserToAddRows = false;
            this.adsDataGridView.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.adsDataGridView.DataSource = this.adsBindingSource;
            this.adsDataGridView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.adsDataGridView.Name = "adsDataGridView";
            this.adsDataGridView.TabIndex = 0;
            // 
            // adsBindingSource
            // 
            this.adsBindingSource.DataMember = "ads";
            this.adsBindingSource.DataSource = this.rDataSet;
            // 
            // rDataSet
            // 
            this.rDataSet.DataSetName = "RDataSet";
            // 
            // adsTableAdapter
            // 
            this.adsTableAdapter.ClearBeforeFill = true;
            // 
            // toolStrip
            // 
            this.toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.addButton,
            this.deleteButton,
            this.saveButton});
            this.toolStrip.Name = "toolStrip";
            this.toolStrip.TabIndex = 1;
            // 
            // addButton
            // 
            this.addButton.Name = "addButton";
            this.addButton.Text = "Add";
            this.addButton.Click += new System.EventHandler(this.addButton_Click);
            // 
            // deleteButton
            // 
            this.deleteButton.Name = "deleteButton";
            this.deleteButton.Text = "Delete";
            this.deleteButton.Click += new System.EventHandler(this.deleteButton_Click);
            // 
            // saveButton
            // 
            this.saveButton.Name = "saveButton";
            this.saveButton.Text = "Save";
            this.saveButton.Click += new System.EventHandler(this.saveButton_Click);
            // 
            // SettingsForm
            // 
            this.ClientSize = new System.Drawing.Size(600, 400);
            this.Controls.Add(this.tabControl);
            this.Controls.Add(this.toolStrip);
            this.Name = "SettingsForm";
            this.Text = "Radius adapter accounts";
            this.Load += new System.EventHandler(this.SettingsForm_Load);
            this.tabControl.ResumeLayout(false);
            this.adsTabPage.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.adsDataGridView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.adsBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.rDataSet)).EndInit();
            this.toolStrip.ResumeLayout(false);
            this.toolStrip.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private TabControlEx tabControl;
        private System.Windows.Forms.TabPage adsTabPage;
        private System.Windows.Forms.DataGridView adsDataGridView;
        private System.Windows.Forms.BindingSource adsBindingSource;
        private RDataSet rDataSet;
        private RDataSetTableAdapters.adsTableAdapter adsTableAdapter;
        private System.Windows.Forms.ToolStrip toolStrip;
        private System.Windows.Forms.ToolStripButton addButton;
        private System.Windows.Forms.ToolStripButton deleteButton;
        private System.Windows.Forms.ToolStripButton saveButton;
    }
}

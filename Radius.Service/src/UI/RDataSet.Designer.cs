using System.Data;
using System.Diagnostics;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.ComponentModel.Design;

namespace Radius.Service.UI {
    [DesignerCategory("code"), ToolboxItem(true), HelpKeywordAttribute("vs.data.DataSet")]
    public partial class RDataSet : DataSet {
        private adsDataTable tableads;

        [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "4.0.0.0"), DebuggerNonUserCode]
        public RDataSet() {
            BeginInit();
            InitClass();
            EndInit();
        }
        [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "4.0.0.0"), DebuggerNonUserCode, Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public adsDataTable ads {
            get {
                return tableads;
            }
        }
        [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "4.0.0.0"), DebuggerNonUserCode]
        private void InitClass() {
            DataSetName = "RDataSet";
            tableads = new adsDataTable();
            base.Tables.Add(tableads);
        }

        /// <summary>
        /// Table ads as the window edits it. It has no null or unique constraints: Add puts in an empty row for the
        /// user to fill in, and the database's own constraints check the rows when they are saved.
        /// </summary>
        public partial class adsDataTable : DataTable {
            private DataColumn columnid;
            private DataColumn columncomment;
            private DataColumn columnpassword;

            [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "4.0.0.0"), DebuggerNonUserCode]
            public adsDataTable() {
                TableName = "ads";
                BeginInit();
                InitClass();
                EndInit();
            }
            [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "4.0.0.0"), DebuggerNonUserCode]
            private void InitClass() {
                columnid = new DataColumn("id", typeof(string), null, MappingType.Element);
                base.Columns.Add(columnid);
                columncomment = new DataColumn("comment", typeof(string), null, MappingType.Element);
                base.Columns.Add(columncomment);
                columnpassword = new DataColumn("password", typeof(string), null, MappingType.Element);
                base.Columns.Add(columnpassword);
            }
        }
    }
}

using SolviTro.Module;
using SolviTro.subForm;
using System;
using System.Data;
using System.Windows.Forms;

namespace SolviTro
{
    public partial class frmMain : Form
    {
        public frmMain()
        {
            InitializeComponent();
        }

        // The four list buttons share this handler; frmKokyaku reads the button's Name to pick the
        // boxes it fills.
        private void btnList_Click(object sender, EventArgs e)
        {
            DataTable dtKokyaku = KTBookUtility.KakuData_Set(Application.StartupPath + "\\Data\\マスタ.xlsx").Item1;
            using (frmKokyaku form = new frmKokyaku(this, dtKokyaku, ((Button)sender).Name))
            {
                form.ShowDialog(this);
            }
        }
    }
}

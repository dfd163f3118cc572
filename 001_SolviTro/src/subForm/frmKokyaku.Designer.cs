using System.Windows.Forms;

namespace SolviTro.subForm
{
    partial class frmKokyaku
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmKokyaku));
            DataGridViewCellStyle dataGridViewCellStyle1 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle4 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle2 = new DataGridViewCellStyle();
            button1 = new Button();
            dataGridView1 = new DataGridView();
            KCD = new DataGridViewTextBoxColumn();
            KSimei = new DataGridViewTextBoxColumn();
            KFurigana = new DataGridViewTextBoxColumn();
            KZip = new DataGridViewTextBoxColumn();
            KAddress = new DataGridViewTextBoxColumn();
            KTell = new DataGridViewTextBoxColumn();
            KDel = new DataGridViewTextBoxColumn();
            tableLayoutPanel1 = new TableLayoutPanel();
            panel2 = new Panel();
            btnDel = new Button();
            btnFirst = new Button();
            btnlast = new Button();
            lblCount = new Label();
            label1 = new Label();
            btnSearch = new Button();
            txtSearch = new TextBox();
            panel1 = new Panel();
            ((System.ComponentModel.ISupportInitialize)dataGridView1).BeginInit();
            tableLayoutPanel1.SuspendLayout();
            panel2.SuspendLayout();
            panel1.SuspendLayout();
            SuspendLayout();
            // 
            // button1
            // 
            button1.Dock = DockStyle.Right;
            button1.Font = new System.Drawing.Font("メイリオ", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 128);
            button1.Image = (System.Drawing.Image)resources.GetObject("button1.Image");
            button1.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            button1.Location = new System.Drawing.Point(800, 0);
            button1.Name = "button1";
            button1.Size = new System.Drawing.Size(101, 38);
            button1.TabIndex = 0;
            button1.Text = "　　閉じる(&C)";
            button1.UseVisualStyleBackColor = true;
            button1.Click += button1_Click;
            // 
            // dataGridView1
            // 
            dataGridView1.AllowUserToAddRows = false;
            dataGridView1.AllowUserToDeleteRows = false;
            dataGridView1.AllowUserToResizeRows = false;
            dataGridViewCellStyle1.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("メイリオ", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 128);
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = DataGridViewTriState.True;
            dataGridView1.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            dataGridView1.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dataGridView1.Columns.AddRange(new DataGridViewColumn[] { KCD, KSimei, KFurigana, KZip, KAddress, KTell, KDel });
            dataGridViewCellStyle4.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle4.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle4.Font = new System.Drawing.Font("メイリオ", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 128);
            dataGridViewCellStyle4.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle4.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle4.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle4.WrapMode = DataGridViewTriState.False;
            dataGridView1.DefaultCellStyle = dataGridViewCellStyle4;
            dataGridView1.Dock = DockStyle.Fill;
            dataGridView1.Location = new System.Drawing.Point(3, 3);
            dataGridView1.MultiSelect = false;
            dataGridView1.Name = "dataGridView1";
            dataGridView1.ReadOnly = true;
            dataGridView1.RowHeadersVisible = false;
            dataGridView1.RowTemplate.Height = 21;
            dataGridView1.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            dataGridView1.Size = new System.Drawing.Size(901, 420);
            dataGridView1.TabIndex = 1;
            dataGridView1.DoubleClick += dataGridView1_DoubleClick;
            // 
            // KCD
            // 
            KCD.DataPropertyName = "KCD";
            dataGridViewCellStyle2.Alignment = DataGridViewContentAlignment.MiddleRight;
            KCD.DefaultCellStyle = dataGridViewCellStyle2;
            KCD.HeaderText = "顧客CD";
            KCD.Name = "KCD";
            KCD.ReadOnly = true;
            KCD.Width = 56;
            // 
            // KSimei
            // 
            KSimei.DataPropertyName = "KSimei";
            KSimei.HeaderText = "氏名";
            KSimei.Name = "KSimei";
            KSimei.ReadOnly = true;
            KSimei.Width = 240;
            // 
            // KFurigana
            // 
            KFurigana.DataPropertyName = "KFurigana";
            KFurigana.HeaderText = "ふりがな";
            KFurigana.Name = "KFurigana";
            KFurigana.ReadOnly = true;
            KFurigana.Width = 240;
            // 
            // KZip
            // 
            KZip.DataPropertyName = "KZip";
            KZip.HeaderText = "郵便番号";
            KZip.Name = "KZip";
            KZip.ReadOnly = true;
            // 
            // KAddress
            // 
            KAddress.DataPropertyName = "KAddress";
            KAddress.HeaderText = "住所";
            KAddress.Name = "KAddress";
            KAddress.ReadOnly = true;
            KAddress.Width = 340;
            // 
            // KTell
            // 
            KTell.DataPropertyName = "KTell";
            KTell.HeaderText = "電話番号";
            KTell.Name = "KTell";
            KTell.ReadOnly = true;
            KTell.Width = 120;
            // 
            // KDel
            // 
            KDel.DataPropertyName = "KDel";
            KDel.HeaderText = "削除マーク";
            KDel.Name = "KDel";
            KDel.ReadOnly = true;
            // 
            // tableLayoutPanel1
            // 
            tableLayoutPanel1.ColumnCount = 1;
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            tableLayoutPanel1.Controls.Add(dataGridView1, 0, 0);
            tableLayoutPanel1.Controls.Add(panel2, 0, 1);
            tableLayoutPanel1.Dock = DockStyle.Fill;
            tableLayoutPanel1.Location = new System.Drawing.Point(0, 38);
            tableLayoutPanel1.Name = "tableLayoutPanel1";
            tableLayoutPanel1.RowCount = 2;
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 44F));
            tableLayoutPanel1.Size = new System.Drawing.Size(907, 470);
            tableLayoutPanel1.TabIndex = 2;
            // 
            // panel2
            // 
            panel2.Controls.Add(button1);
            panel2.Controls.Add(btnDel);
            panel2.Dock = DockStyle.Fill;
            panel2.Location = new System.Drawing.Point(3, 429);
            panel2.Name = "panel2";
            panel2.Size = new System.Drawing.Size(901, 38);
            panel2.TabIndex = 3;
            // 
            // btnDel
            // 
            btnDel.Font = new System.Drawing.Font("メイリオ", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 128);
            btnDel.Image = (System.Drawing.Image)resources.GetObject("btnDel.Image");
            btnDel.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            btnDel.Location = new System.Drawing.Point(611, 0);
            btnDel.Name = "btnDel";
            btnDel.Size = new System.Drawing.Size(101, 37);
            btnDel.TabIndex = 6;
            btnDel.Text = "削除(&D)";
            btnDel.UseVisualStyleBackColor = true;
            btnDel.Click += btnDel_Click;
            // 
            // btnFirst
            // 
            btnFirst.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            btnFirst.Image = (System.Drawing.Image)resources.GetObject("btnFirst.Image");
            btnFirst.Location = new System.Drawing.Point(808, 8);
            btnFirst.Name = "btnFirst";
            btnFirst.Size = new System.Drawing.Size(38, 23);
            btnFirst.TabIndex = 5;
            btnFirst.UseVisualStyleBackColor = true;
            btnFirst.Click += btnlast_Click;
            // 
            // btnlast
            // 
            btnlast.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            btnlast.Image = (System.Drawing.Image)resources.GetObject("btnlast.Image");
            btnlast.Location = new System.Drawing.Point(848, 8);
            btnlast.Name = "btnlast";
            btnlast.Size = new System.Drawing.Size(38, 23);
            btnlast.TabIndex = 5;
            btnlast.UseVisualStyleBackColor = true;
            btnlast.Click += btnlast_Click;
            // 
            // lblCount
            // 
            lblCount.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            lblCount.AutoSize = true;
            lblCount.Font = new System.Drawing.Font("メイリオ", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 128);
            lblCount.Location = new System.Drawing.Point(760, 12);
            lblCount.Name = "lblCount";
            lblCount.Size = new System.Drawing.Size(42, 18);
            lblCount.TabIndex = 4;
            lblCount.Text = "Count";
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Font = new System.Drawing.Font("メイリオ", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 128);
            label1.Location = new System.Drawing.Point(22, 8);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(32, 18);
            label1.TabIndex = 4;
            label1.Text = "氏名";
            // 
            // btnSearch
            // 
            btnSearch.Font = new System.Drawing.Font("メイリオ", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 128);
            btnSearch.Image = (System.Drawing.Image)resources.GetObject("btnSearch.Image");
            btnSearch.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            btnSearch.Location = new System.Drawing.Point(321, 5);
            btnSearch.Name = "btnSearch";
            btnSearch.Size = new System.Drawing.Size(108, 26);
            btnSearch.TabIndex = 2;
            btnSearch.Text = "　　含む検索(&S)";
            btnSearch.UseVisualStyleBackColor = true;
            btnSearch.Click += btnSearch_Click;
            // 
            // txtSearch
            // 
            txtSearch.Font = new System.Drawing.Font("メイリオ", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 128);
            txtSearch.ImeMode = ImeMode.On;
            txtSearch.Location = new System.Drawing.Point(65, 5);
            txtSearch.Name = "txtSearch";
            txtSearch.Size = new System.Drawing.Size(250, 25);
            txtSearch.TabIndex = 3;
            // 
            // panel1
            // 
            panel1.BackColor = System.Drawing.Color.FromArgb(211, 227, 253);
            panel1.BorderStyle = BorderStyle.FixedSingle;
            panel1.Controls.Add(btnSearch);
            panel1.Controls.Add(txtSearch);
            panel1.Controls.Add(lblCount);
            panel1.Controls.Add(btnFirst);
            panel1.Controls.Add(label1);
            panel1.Controls.Add(btnlast);
            panel1.Dock = DockStyle.Top;
            panel1.Location = new System.Drawing.Point(0, 0);
            panel1.Name = "panel1";
            panel1.Size = new System.Drawing.Size(907, 38);
            panel1.TabIndex = 3;
            // 
            // frmKokyaku
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(907, 508);
            Controls.Add(tableLayoutPanel1);
            Controls.Add(panel1);
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "frmKokyaku";
            Text = "顧客マスタ";
            FormClosing += frmKokyaku_FormClosing;
            Load += frmKokyaku_Load;
            Shown += frmKokyaku_Shown;
            ((System.ComponentModel.ISupportInitialize)dataGridView1).EndInit();
            tableLayoutPanel1.ResumeLayout(false);
            panel2.ResumeLayout(false);
            panel1.ResumeLayout(false);
            panel1.PerformLayout();
            ResumeLayout(false);
        }

        #endregion
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.DataGridView dataGridView1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button btnSearch;
        private System.Windows.Forms.TextBox txtSearch;
        private System.Windows.Forms.Button btnFirst;
        private System.Windows.Forms.Button btnlast;
        private System.Windows.Forms.Button btnDel;
        private System.Windows.Forms.Label lblCount;
        private System.Windows.Forms.DataGridViewTextBoxColumn KCD;
        private System.Windows.Forms.DataGridViewTextBoxColumn KSimei;
        private System.Windows.Forms.DataGridViewTextBoxColumn KFurigana;
        private System.Windows.Forms.DataGridViewTextBoxColumn KZip;
        private System.Windows.Forms.DataGridViewTextBoxColumn KAddress;
        private System.Windows.Forms.DataGridViewTextBoxColumn KTell;
        private System.Windows.Forms.DataGridViewTextBoxColumn KDel;
        private System.Windows.Forms.Panel panel1;
    }
}

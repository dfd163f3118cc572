using System.Windows.Forms;

namespace SolviTro
{
    partial class frmMain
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
            label1 = new Label();
            txtNameFuri = new TextBox();
            label2 = new Label();
            txtName = new TextBox();
            btnKkyakuDisp = new Button();
            label3 = new Label();
            txtYubin = new TextBox();
            label4 = new Label();
            txtAdress = new TextBox();
            label5 = new Label();
            txtTell = new TextBox();
            label6 = new Label();
            txtOrderer1 = new TextBox();
            btnOrderer1List = new Button();
            label7 = new Label();
            txtOrderer2 = new TextBox();
            btnOrderer2List = new Button();
            label8 = new Label();
            txtContractor = new TextBox();
            btnContractorList = new Button();
            label9 = new Label();
            txtNameFuri2 = new TextBox();
            label10 = new Label();
            txtYubin2 = new TextBox();
            label11 = new Label();
            txtAdress2 = new TextBox();
            label12 = new Label();
            txtTell2 = new TextBox();
            SuspendLayout();
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Font = new System.Drawing.Font("メイリオ", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 128);
            label1.Location = new System.Drawing.Point(12, 15);
            label1.Name = "label1";
            label1.TabIndex = 0;
            label1.Text = "ふりがな";
            // 
            // txtNameFuri
            // 
            txtNameFuri.Font = new System.Drawing.Font("メイリオ", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 128);
            txtNameFuri.Location = new System.Drawing.Point(90, 12);
            txtNameFuri.Name = "txtNameFuri";
            txtNameFuri.Size = new System.Drawing.Size(300, 25);
            txtNameFuri.TabIndex = 1;
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.Font = new System.Drawing.Font("メイリオ", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 128);
            label2.Location = new System.Drawing.Point(12, 45);
            label2.Name = "label2";
            label2.TabIndex = 2;
            label2.Text = "氏名";
            // 
            // txtName
            // 
            txtName.Font = new System.Drawing.Font("メイリオ", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 128);
            txtName.Location = new System.Drawing.Point(90, 42);
            txtName.Name = "txtName";
            txtName.Size = new System.Drawing.Size(300, 25);
            txtName.TabIndex = 3;
            // 
            // btnKkyakuDisp
            // 
            btnKkyakuDisp.Font = new System.Drawing.Font("メイリオ", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 128);
            btnKkyakuDisp.Location = new System.Drawing.Point(396, 41);
            btnKkyakuDisp.Name = "btnKkyakuDisp";
            btnKkyakuDisp.Size = new System.Drawing.Size(101, 27);
            btnKkyakuDisp.TabIndex = 4;
            btnKkyakuDisp.Text = "顧客一覧(&K)";
            btnKkyakuDisp.UseVisualStyleBackColor = true;
            btnKkyakuDisp.Click += btnList_Click;
            // 
            // label3
            // 
            label3.AutoSize = true;
            label3.Font = new System.Drawing.Font("メイリオ", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 128);
            label3.Location = new System.Drawing.Point(12, 75);
            label3.Name = "label3";
            label3.TabIndex = 5;
            label3.Text = "郵便番号";
            // 
            // txtYubin
            // 
            txtYubin.Font = new System.Drawing.Font("メイリオ", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 128);
            txtYubin.Location = new System.Drawing.Point(90, 72);
            txtYubin.Name = "txtYubin";
            txtYubin.Size = new System.Drawing.Size(300, 25);
            txtYubin.TabIndex = 6;
            // 
            // label4
            // 
            label4.AutoSize = true;
            label4.Font = new System.Drawing.Font("メイリオ", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 128);
            label4.Location = new System.Drawing.Point(12, 105);
            label4.Name = "label4";
            label4.TabIndex = 7;
            label4.Text = "住所";
            // 
            // txtAdress
            // 
            txtAdress.Font = new System.Drawing.Font("メイリオ", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 128);
            txtAdress.Location = new System.Drawing.Point(90, 102);
            txtAdress.Name = "txtAdress";
            txtAdress.Size = new System.Drawing.Size(300, 25);
            txtAdress.TabIndex = 8;
            // 
            // label5
            // 
            label5.AutoSize = true;
            label5.Font = new System.Drawing.Font("メイリオ", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 128);
            label5.Location = new System.Drawing.Point(12, 135);
            label5.Name = "label5";
            label5.TabIndex = 9;
            label5.Text = "電話番号";
            // 
            // txtTell
            // 
            txtTell.Font = new System.Drawing.Font("メイリオ", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 128);
            txtTell.Location = new System.Drawing.Point(90, 132);
            txtTell.Name = "txtTell";
            txtTell.Size = new System.Drawing.Size(300, 25);
            txtTell.TabIndex = 10;
            // 
            // label6
            // 
            label6.AutoSize = true;
            label6.Font = new System.Drawing.Font("メイリオ", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 128);
            label6.Location = new System.Drawing.Point(12, 165);
            label6.Name = "label6";
            label6.TabIndex = 11;
            label6.Text = "発注者１";
            // 
            // txtOrderer1
            // 
            txtOrderer1.Font = new System.Drawing.Font("メイリオ", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 128);
            txtOrderer1.Location = new System.Drawing.Point(90, 162);
            txtOrderer1.Name = "txtOrderer1";
            txtOrderer1.Size = new System.Drawing.Size(300, 25);
            txtOrderer1.TabIndex = 12;
            // 
            // btnOrderer1List
            // 
            btnOrderer1List.Font = new System.Drawing.Font("メイリオ", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 128);
            btnOrderer1List.Location = new System.Drawing.Point(396, 161);
            btnOrderer1List.Name = "btnOrderer1List";
            btnOrderer1List.Size = new System.Drawing.Size(101, 27);
            btnOrderer1List.TabIndex = 13;
            btnOrderer1List.Text = "一覧(&1)";
            btnOrderer1List.UseVisualStyleBackColor = true;
            btnOrderer1List.Click += btnList_Click;
            // 
            // label7
            // 
            label7.AutoSize = true;
            label7.Font = new System.Drawing.Font("メイリオ", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 128);
            label7.Location = new System.Drawing.Point(12, 195);
            label7.Name = "label7";
            label7.TabIndex = 14;
            label7.Text = "発注者２";
            // 
            // txtOrderer2
            // 
            txtOrderer2.Font = new System.Drawing.Font("メイリオ", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 128);
            txtOrderer2.Location = new System.Drawing.Point(90, 192);
            txtOrderer2.Name = "txtOrderer2";
            txtOrderer2.Size = new System.Drawing.Size(300, 25);
            txtOrderer2.TabIndex = 15;
            // 
            // btnOrderer2List
            // 
            btnOrderer2List.Font = new System.Drawing.Font("メイリオ", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 128);
            btnOrderer2List.Location = new System.Drawing.Point(396, 191);
            btnOrderer2List.Name = "btnOrderer2List";
            btnOrderer2List.Size = new System.Drawing.Size(101, 27);
            btnOrderer2List.TabIndex = 16;
            btnOrderer2List.Text = "一覧(&2)";
            btnOrderer2List.UseVisualStyleBackColor = true;
            btnOrderer2List.Click += btnList_Click;
            // 
            // label8
            // 
            label8.AutoSize = true;
            label8.Font = new System.Drawing.Font("メイリオ", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 128);
            label8.Location = new System.Drawing.Point(12, 225);
            label8.Name = "label8";
            label8.TabIndex = 17;
            label8.Text = "施工者";
            // 
            // txtContractor
            // 
            txtContractor.Font = new System.Drawing.Font("メイリオ", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 128);
            txtContractor.Location = new System.Drawing.Point(90, 222);
            txtContractor.Name = "txtContractor";
            txtContractor.Size = new System.Drawing.Size(300, 25);
            txtContractor.TabIndex = 18;
            // 
            // btnContractorList
            // 
            btnContractorList.Font = new System.Drawing.Font("メイリオ", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 128);
            btnContractorList.Location = new System.Drawing.Point(396, 221);
            btnContractorList.Name = "btnContractorList";
            btnContractorList.Size = new System.Drawing.Size(101, 27);
            btnContractorList.TabIndex = 19;
            btnContractorList.Text = "一覧(&3)";
            btnContractorList.UseVisualStyleBackColor = true;
            btnContractorList.Click += btnList_Click;
            // 
            // label9
            // 
            label9.AutoSize = true;
            label9.Font = new System.Drawing.Font("メイリオ", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 128);
            label9.Location = new System.Drawing.Point(12, 255);
            label9.Name = "label9";
            label9.TabIndex = 20;
            label9.Text = "ふりがな";
            // 
            // txtNameFuri2
            // 
            txtNameFuri2.Font = new System.Drawing.Font("メイリオ", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 128);
            txtNameFuri2.Location = new System.Drawing.Point(90, 252);
            txtNameFuri2.Name = "txtNameFuri2";
            txtNameFuri2.Size = new System.Drawing.Size(300, 25);
            txtNameFuri2.TabIndex = 21;
            // 
            // label10
            // 
            label10.AutoSize = true;
            label10.Font = new System.Drawing.Font("メイリオ", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 128);
            label10.Location = new System.Drawing.Point(12, 285);
            label10.Name = "label10";
            label10.TabIndex = 22;
            label10.Text = "郵便番号";
            // 
            // txtYubin2
            // 
            txtYubin2.Font = new System.Drawing.Font("メイリオ", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 128);
            txtYubin2.Location = new System.Drawing.Point(90, 282);
            txtYubin2.Name = "txtYubin2";
            txtYubin2.Size = new System.Drawing.Size(300, 25);
            txtYubin2.TabIndex = 23;
            // 
            // label11
            // 
            label11.AutoSize = true;
            label11.Font = new System.Drawing.Font("メイリオ", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 128);
            label11.Location = new System.Drawing.Point(12, 315);
            label11.Name = "label11";
            label11.TabIndex = 24;
            label11.Text = "住所";
            // 
            // txtAdress2
            // 
            txtAdress2.Font = new System.Drawing.Font("メイリオ", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 128);
            txtAdress2.Location = new System.Drawing.Point(90, 312);
            txtAdress2.Name = "txtAdress2";
            txtAdress2.Size = new System.Drawing.Size(300, 25);
            txtAdress2.TabIndex = 25;
            // 
            // label12
            // 
            label12.AutoSize = true;
            label12.Font = new System.Drawing.Font("メイリオ", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 128);
            label12.Location = new System.Drawing.Point(12, 345);
            label12.Name = "label12";
            label12.TabIndex = 26;
            label12.Text = "電話番号";
            // 
            // txtTell2
            // 
            txtTell2.Font = new System.Drawing.Font("メイリオ", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 128);
            txtTell2.Location = new System.Drawing.Point(90, 342);
            txtTell2.Name = "txtTell2";
            txtTell2.Size = new System.Drawing.Size(300, 25);
            txtTell2.TabIndex = 27;
            // 
            // frmMain
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(509, 382);
            Controls.Add(label1);
            Controls.Add(txtNameFuri);
            Controls.Add(label2);
            Controls.Add(txtName);
            Controls.Add(btnKkyakuDisp);
            Controls.Add(label3);
            Controls.Add(txtYubin);
            Controls.Add(label4);
            Controls.Add(txtAdress);
            Controls.Add(label5);
            Controls.Add(txtTell);
            Controls.Add(label6);
            Controls.Add(txtOrderer1);
            Controls.Add(btnOrderer1List);
            Controls.Add(label7);
            Controls.Add(txtOrderer2);
            Controls.Add(btnOrderer2List);
            Controls.Add(label8);
            Controls.Add(txtContractor);
            Controls.Add(btnContractorList);
            Controls.Add(label9);
            Controls.Add(txtNameFuri2);
            Controls.Add(label10);
            Controls.Add(txtYubin2);
            Controls.Add(label11);
            Controls.Add(txtAdress2);
            Controls.Add(label12);
            Controls.Add(txtTell2);
            FormBorderStyle = FormBorderStyle.FixedSingle;
            MaximizeBox = false;
            Name = "frmMain";
            Text = "SolviTro";
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion
        private System.Windows.Forms.Label label1;
        public System.Windows.Forms.TextBox txtNameFuri;
        private System.Windows.Forms.Label label2;
        public System.Windows.Forms.TextBox txtName;
        private System.Windows.Forms.Button btnKkyakuDisp;
        private System.Windows.Forms.Label label3;
        public System.Windows.Forms.TextBox txtYubin;
        private System.Windows.Forms.Label label4;
        public System.Windows.Forms.TextBox txtAdress;
        private System.Windows.Forms.Label label5;
        public System.Windows.Forms.TextBox txtTell;
        private System.Windows.Forms.Label label6;
        public System.Windows.Forms.TextBox txtOrderer1;
        private System.Windows.Forms.Button btnOrderer1List;
        private System.Windows.Forms.Label label7;
        public System.Windows.Forms.TextBox txtOrderer2;
        private System.Windows.Forms.Button btnOrderer2List;
        private System.Windows.Forms.Label label8;
        public System.Windows.Forms.TextBox txtContractor;
        private System.Windows.Forms.Button btnContractorList;
        private System.Windows.Forms.Label label9;
        public System.Windows.Forms.TextBox txtNameFuri2;
        private System.Windows.Forms.Label label10;
        public System.Windows.Forms.TextBox txtYubin2;
        private System.Windows.Forms.Label label11;
        public System.Windows.Forms.TextBox txtAdress2;
        private System.Windows.Forms.Label label12;
        public System.Windows.Forms.TextBox txtTell2;
    }
}

namespace SharcPubLib.Control
{
    partial class ExtModuleCtl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.dd_list = new System.Windows.Forms.ComboBox();
            this.b_param = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.b_load = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // dd_list
            // 
            this.dd_list.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.dd_list.FormattingEnabled = true;
            this.dd_list.Location = new System.Drawing.Point(5, 45);
            this.dd_list.Name = "dd_list";
            this.dd_list.Size = new System.Drawing.Size(112, 21);
            this.dd_list.TabIndex = 0;
            this.dd_list.SelectedIndexChanged += new System.EventHandler(this.OnSelectedModuleChanged);
            // 
            // b_param
            // 
            this.b_param.AutoSize = true;
            this.b_param.Enabled = false;
            this.b_param.Location = new System.Drawing.Point(52, 19);
            this.b_param.Name = "b_param";
            this.b_param.Size = new System.Drawing.Size(65, 23);
            this.b_param.TabIndex = 2;
            this.b_param.Text = "Params";
            this.b_param.UseVisualStyleBackColor = true;
            this.b_param.Click += new System.EventHandler(this.OnParamClick);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font(System.Drawing.SystemFonts.DefaultFont.FontFamily, 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new System.Drawing.Point(13, 3);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(98, 13);
            this.label1.TabIndex = 3;
            this.label1.Text = "External Module";
            // 
            // b_load
            // 
            this.b_load.AutoSize = true;
            this.b_load.Location = new System.Drawing.Point(5, 19);
            this.b_load.Name = "b_load";
            this.b_load.Size = new System.Drawing.Size(41, 23);
            this.b_load.TabIndex = 4;
            this.b_load.Text = "Load";
            this.b_load.UseVisualStyleBackColor = true;
            this.b_load.Click += new System.EventHandler(this.LoadClick);
            // 
            // ExtModuleCtl
            // 
            this.BackColor = System.Drawing.SystemColors.GrayText;
            this.Controls.Add(this.b_load);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.b_param);
            this.Controls.Add(this.dd_list);
            this.Name = "ExtModuleCtl";
            this.Size = new System.Drawing.Size(123, 73);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.ComboBox dd_list;
        private System.Windows.Forms.Button b_param;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button b_load;
    }
}

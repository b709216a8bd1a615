using System;
using System.Reflection;
using System.Windows.Forms;

namespace ElmeLia
{
	public class Form_About : Form
	{
        private string _strProductName;

        private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label lblCopyright;
		private System.Windows.Forms.PictureBox pictureBox2;
		private System.Windows.Forms.Label lblProductName;
		private System.Windows.Forms.Label lblAppDescriptionVer;
		private System.Windows.Forms.PictureBox pictureBox1;

        public string strProductName { get { return _strProductName; } set { _strProductName = value; } }

        private System.ComponentModel.IContainer components = null;

		//=================================================================
		public Form_About()
		{
			InitializeComponent();
			// Empty means no override, which the Load handler checks.
			_strProductName = string.Empty;
		}

		/////////////////////////////////////////////////////////////////////
		private void Form_About_Load(object sender, EventArgs e)
		{
			Assembly objThisExe;
			objThisExe = Assembly.GetExecutingAssembly();

                //Get version and other info
			AssemblyName objAssemblyName;
				      
            AssemblyDescriptionAttribute objAssemblyDescriptionAttribute;
            AssemblyCopyrightAttribute objAssemblyCopyrightAttribute;
            AssemblyProductAttribute objAssemblyProductAttribute;

			objAssemblyDescriptionAttribute = objThisExe.GetCustomAttributes(typeof(AssemblyDescriptionAttribute), false)[0] as AssemblyDescriptionAttribute;
            objAssemblyCopyrightAttribute   = objThisExe.GetCustomAttributes(typeof(AssemblyCopyrightAttribute  ), false)[0] as AssemblyCopyrightAttribute;
            objAssemblyProductAttribute     = objThisExe.GetCustomAttributes(typeof(AssemblyProductAttribute), false)[0] as AssemblyProductAttribute;

			objAssemblyName = objThisExe.GetName();

            System.Version objAppVersion = objAssemblyName.Version;

            // Only an empty string counts as unset; the override must be assigned before the form
            // is shown because it is read once on Load.
            if (_strProductName != string.Empty)
            {
                lblProductName.Text = _strProductName;
            }
            else
            {
                lblProductName.Text = objAssemblyProductAttribute.Product;
            }
			
            //Build Text objects with retrieved data
			lblAppDescriptionVer.Text = objAssemblyDescriptionAttribute.Description + " - " + objAppVersion;
			lblCopyright.Text = objAssemblyCopyrightAttribute.Copyright;

		}
		/////////////////////////////////////////////////////////////////////


		protected override void Dispose(bool disposing)
		{
			// Disposes designer components only when called through Dispose, not from the
			// finalizer.
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Codice generato da Progettazione Windows Form
		/// <summary>
		/// Metodo necessario per il supporto della finestra di progettazione. Non modificare
		/// il contenuto del metodo con l'editor di codice.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form_About));
			this.label4 = new System.Windows.Forms.Label();
			this.lblCopyright = new System.Windows.Forms.Label();
			this.pictureBox2 = new System.Windows.Forms.PictureBox();
			this.lblProductName = new System.Windows.Forms.Label();
			this.lblAppDescriptionVer = new System.Windows.Forms.Label();
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
			this.SuspendLayout();
			// 
			// label4
			// 
			this.label4.AutoSize = true;
			this.label4.Location = new System.Drawing.Point(230, 115);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(142, 13);
			this.label4.TabIndex = 11;
			this.label4.Text = "Example Systems S.p.A. - Example City";
			// 
			// lblCopyright
			// 
			this.lblCopyright.AutoSize = true;
			this.lblCopyright.Location = new System.Drawing.Point(230, 93);
			this.lblCopyright.Name = "lblCopyright";
			this.lblCopyright.Size = new System.Drawing.Size(123, 13);
			this.lblCopyright.TabIndex = 10;
			this.lblCopyright.Text = "Copyright © 1997 - 2013";
			// 
			// pictureBox2
			// 
			this.pictureBox2.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox2.Image")));
			this.pictureBox2.Location = new System.Drawing.Point(16, 80);
			this.pictureBox2.Name = "pictureBox2";
			this.pictureBox2.Size = new System.Drawing.Size(208, 48);
			this.pictureBox2.TabIndex = 9;
			this.pictureBox2.TabStop = false;
			// 
			// lblProductName
			// 
			this.lblProductName.AutoSize = true;
			this.lblProductName.Location = new System.Drawing.Point(74, 30);
			this.lblProductName.Name = "lblProductName";
			this.lblProductName.Size = new System.Drawing.Size(196, 13);
			this.lblProductName.TabIndex = 8;
			this.lblProductName.Text = "GARTATRO - Integrated Infomobility Platform";
			// 
			// lblAppDescriptionVer
			// 
			this.lblAppDescriptionVer.AutoSize = true;
			this.lblAppDescriptionVer.Location = new System.Drawing.Point(74, 53);
			this.lblAppDescriptionVer.Name = "lblAppDescriptionVer";
			this.lblAppDescriptionVer.Size = new System.Drawing.Size(204, 13);
			this.lblAppDescriptionVer.TabIndex = 7;
			this.lblAppDescriptionVer.Text = "Database Builder Application - Ver. 1.10.0";
			// 
			// pictureBox1
			// 
			this.pictureBox1.Image = global::ElmeLia.Properties.Resources.ElmeLiaIcon;
			this.pictureBox1.Location = new System.Drawing.Point(16, 15);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new System.Drawing.Size(52, 51);
			this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.pictureBox1.TabIndex = 6;
			this.pictureBox1.TabStop = false;
			// 
			// Form_About
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(389, 143);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.lblCopyright);
			this.Controls.Add(this.pictureBox2);
			this.Controls.Add(this.lblProductName);
			this.Controls.Add(this.lblAppDescriptionVer);
			this.Controls.Add(this.pictureBox1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "Form_About";
			this.Text = "About DbBuilder App";
			this.Load += new System.EventHandler(this.Form_About_Load);
			((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
	}
}

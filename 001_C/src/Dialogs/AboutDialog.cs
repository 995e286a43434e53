/*
 * Shows a fixed-size about box with a title, an info text, two link labels and a button that sets
 * DialogResult.OK. The constructor builds every control through InitializeComponent, and the
 * public control fields let callers replace the placeholder texts and link targets.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace BendLibrary.Dialogs
{
	public class AboutDialog : Form
	{
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// These fields are public so that callers can overwrite placeholders such as the title
		/// text before the dialog is shown.
		/// </summary>
		public BendLibrary.Controls.WebLabel projectLink;
		public System.Windows.Forms.Label projectInfoText;
		public System.Windows.Forms.Button button1;
		public System.Windows.Forms.Label projectTitle;
		public BendLibrary.Controls.WebLabel projectEMail;

		public AboutDialog()
		{
			//
			// Required für Windows Form-Designer-Unterstützung
			//
			InitializeComponent();
		}

		/// <summary>
		/// Die verwendeten Ressourcen bereinigen.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// InitializeComponent never assigns components, so it stays null here and only the
			// base dispose runs.
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Vom Windows Form-Designer generierter Code
		/// <summary>
		/// Erforderliche Methode für die Designerunterstützung.
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(AboutDialog));
			this.projectLink = new BendLibrary.Controls.WebLabel();
			this.projectInfoText = new System.Windows.Forms.Label();
			this.button1 = new System.Windows.Forms.Button();
			this.projectEMail = new BendLibrary.Controls.WebLabel();
			this.projectTitle = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// projectLink
			// 
			this.projectLink.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.projectLink.LinkArea = new System.Windows.Forms.LinkArea(0, 16);
			this.projectLink.LinkName = "Projekt-Webseite";
			this.projectLink.Location = new System.Drawing.Point(4, 176);
			this.projectLink.Name = "projectLink";
			this.projectLink.Size = new System.Drawing.Size(312, 24);
			this.projectLink.TabIndex = 0;
			this.projectLink.TabStop = true;
			this.projectLink.Text = "Projekt-Webseite";
			this.projectLink.URL = "http://www.projectsite.example";
			// 
			// projectInfoText
			// 
			this.projectInfoText.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.projectInfoText.Location = new System.Drawing.Point(8, 40);
			this.projectInfoText.Name = "projectInfoText";
			this.projectInfoText.Size = new System.Drawing.Size(304, 128);
			this.projectInfoText.TabIndex = 1;
			this.projectInfoText.Text = "Informationstext";
			// 
			// button1
			// 
			this.button1.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.button1.Location = new System.Drawing.Point(112, 240);
			this.button1.Name = "button1";
			this.button1.Size = new System.Drawing.Size(96, 32);
			this.button1.TabIndex = 2;
			this.button1.Text = "schließen";
			// 
			// projectEMail
			// 
			this.projectEMail.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.projectEMail.LinkArea = new System.Windows.Forms.LinkArea(0, 34);
			this.projectEMail.LinkName = "eMail-Adresse des Verantwortlichen";
			this.projectEMail.Location = new System.Drawing.Point(4, 208);
			this.projectEMail.Name = "projectEMail";
			this.projectEMail.Size = new System.Drawing.Size(312, 24);
			this.projectEMail.TabIndex = 3;
			this.projectEMail.TabStop = true;
			this.projectEMail.Text = "eMail-Adresse des Verantwortlichen";
			this.projectEMail.URL = "contact@projectsite.example";
			// 
			// projectTitle
			// 
			this.projectTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.projectTitle.Location = new System.Drawing.Point(8, 8);
			this.projectTitle.Name = "projectTitle";
			this.projectTitle.Size = new System.Drawing.Size(272, 24);
			this.projectTitle.TabIndex = 4;
			this.projectTitle.Text = "[Programmname] v[Version] ...";
			// 
			// AboutDialog
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(320, 273);
			this.Controls.Add(this.projectTitle);
			this.Controls.Add(this.projectEMail);
			this.Controls.Add(this.button1);
			this.Controls.Add(this.projectInfoText);
			this.Controls.Add(this.projectLink);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "AboutDialog";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Über dieses Programm";
			this.ResumeLayout(false);

		}
		#endregion
	}
}

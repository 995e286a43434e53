/*
 * Provides a link label that opens one stored URL when clicked. The URL setter replaces all links
 * with a single link spanning the current Text, so Text must be set before URL, which is the order
 * the constructor keeps. A click marks the link visited and starts the URL, and any failure is
 * shown in an error dialog.
 */
using System;
using System.Diagnostics;
using System.ComponentModel;
using System.Windows.Forms;

using BendLibrary.Dialogs;

namespace BendLibrary.Controls
{
	/// <summary>
	/// Zusammenfassung für WebLabel.
	/// </summary>
	public class WebLabel : System.Windows.Forms.LinkLabel
	{
		private string linkName_;
		private string url_;

		public string LinkName
		{
			get
			{
				return this.linkName_;
			}
			set
			{
				this.linkName_ = value;
				this.Text = value;
			}
		}

		public string URL 
		{
			get
			{
				return this.url_;
			}

			set
			{
				this.url_ = value;

				this.Links.Clear();
				// The link length is fixed from Text at this moment, so setting LinkName
				// afterwards does not resize the link.
				this.Links.Add( 0, this.Text.Length, this.url_ );
			}
		}
		private System.ComponentModel.Container components = null;

		public WebLabel()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

		public WebLabel( string linkName, string url ) 
			: base()
		{
			this.InitializeComponent();
			this.Text = linkName;
			this.LinkName = linkName;
			this.URL = url;
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
			this.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler( this.WebLabel_LinkClicked );
		}

		protected override void OnPaint(System.Windows.Forms.PaintEventArgs pe)
		{
			base.OnPaint(pe);
		}

		private void WebLabel_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			try
			{
				// Looks up the clicked link in the collection so that it is drawn in the visited
				// colour.
				this.Links[this.Links.IndexOf(e.Link)].Visited = true;
				Process.Start( url_ );
			}
			catch(Exception exep)
			{
				new ErrorDialog("Fehler in AboutDialog: " + exep.Message, 
								"Schwerer Fehler", 
								"Es trat ein Fehler auf:").ShowDialog( this );
			}
		}
	}
}

namespace BendLibrary.App
{
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;

	/// <summary>
	/// Listing type: Class
	/// Used in: BendLibrary.App
	/// Reference type: Inheritance
	/// Access modifier: Public
	/// Purpose:
	/// This is the base-class for the BendManager- and the BendWorker-main-frames.
	/// It handles some miscellaneous things:
	/// * It kows the client area (in contrast to the window-size)
	/// </summary>
	public class AbstractMainWindow : Form
	{
		#region constructor

		/// <summary>
		/// Constructor of the class
		/// </summary>
		public AbstractMainWindow() 
		{
			InitializeComponent();
		}

		#endregion constructor

		#region overridden properties

		/// <summary>
		/// Gives the client size (i.e. the size inside the frame) in pixels.
		/// </summary>
		public virtual Size trueClientSize
		{
			get
			{
				// Reads DisplayRectangle rather than Size, so the border and title bar are left
				// out and the result is smaller than the 300x300 window size.
				return new Size(DisplayRectangle.Size.Width,DisplayRectangle.Size.Height);
			}
		}

		#endregion overridden properties

		#region overridden methods

		/// <summary>
		/// overridden method: Dispose
		/// Reference type: Overriding
		/// </summary>
		/// <param name="disposing">indicates if components need to be disposed</param>
		protected override void Dispose( bool disposing )
		{
			// Owned components are disposed only on an explicit Dispose, because on the finalizer
			// path they may already have been finalized.
			if( disposing )
			{
				if( components != null )
				{
					components.Dispose();
				}
			}
			// Runs for both values of disposing so the form's own resources are always released.
			base.Dispose( disposing );
		}

		#endregion overridden methods

		#region windows form designer generated code

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			this.Size = new System.Drawing.Size(300, 300);
			this.Text = "AbstractMainWindow";
		}

		#endregion windows form designer generated code
	}
}

/*
 * Drives the BendManager MainWindow in-process. The constructor prepares the calculator folder,
 * fixes the preferred curve type, shows the window and pumps messages; Dispose closes the window.
 * Tests reach the DataBrowser and DataDiagram through private fields of window.file, and click
 * menu items by their German captions with '&' removed. Modal dialogs are answered by
 * ModalAnswers, whose shown list records their texts in order. Application.DoEvents after each
 * action lets queued events run before the asserts. The diagram is checked by counting the pixels
 * of one color in a bitmap of its canvas.
 */
using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using BendLibrary.Config;
using BendLibrary.Controls;
using BendLibrary.Dialogs;
using BendManager.Config;
using BendManager.Dialogs;
using BendManager.Forms;
using Xunit;

namespace BendManager.Tests
{
	/// <summary>
	/// The BendManager program as a user runs it: the main window, its menus, DataBrowser and DataDiagram (on Xvfb).
	/// </summary>
	public class ProgramTests : IDisposable
	{
		private MainWindow window;

		public ProgramTests()
		{
			// Called so the calculator folder exists before the window starts; the returned path
			// is not kept.
			TestFiles.fortranFolder();
			// Fixed so that the drawing and fitting asserts do not depend on an earlier setting.
			ProgramConfiguration.preferredCurveType = 1;
			window = new MainWindow();
			window.Show();
			Application.DoEvents();
		}

		public void Dispose()
		{
			window.Close();
			window.Dispose();
		}

		private DataBrowser browser
		{
			get { return (DataBrowser)TestFiles.field(window.file, "dataBrowser_"); }
		}

		private DataDiagram diagram
		{
			get { return (DataDiagram)TestFiles.field(window.file, "dataDiagram_"); }
		}

		private string open(string basis)
		{
			string path = TestFiles.bm1(basis, 1);
			Assert.True(window.openFile(path));
			Application.DoEvents();
			return path;
		}

		/// <summary>
		/// Searches only the top menus and their direct items, comparing captions with '&amp;'
		/// removed. A caption that is not found throws with both names.
		/// </summary>
		private MenuItem menu(string title, string item)
		{
			foreach(MenuItem top in window.Menu.MenuItems)
			{
				foreach(MenuItem entry in top.MenuItems)
				{
					if(top.Text.Replace("&", "") == title && entry.Text.Replace("&", "") == item)
						return entry;
				}
			}
			throw new ArgumentException(title + " / " + item);
		}

		private void click(string title, string item)
		{
			menu(title, item).PerformClick();
			Application.DoEvents();
		}

		private static string[] items(ListBox list)
		{
			string[] result = new string[list.Items.Count];
			for(int i = 0; i < result.Length; i++)
				result[i] = ((string)list.Items[i]).TrimEnd();
			return result;
		}

		private string brokenBasis()
		{
			string[] lines = TestFiles.basisText().Split('\n');
			lines[68] = "     .5000000000E+02";		// the first angle of S1: 50° is no target angle
			return string.Join("\n", lines);
		}

		[Fact]
		public void start_shows_the_main_window_with_its_menus_and_both_windows_arranged()
		{
			string[] titles = new string[window.Menu.MenuItems.Count];
			for(int i = 0; i < titles.Length; i++)
				titles[i] = window.Menu.MenuItems[i].Text.Replace("&", "");

			Assert.Equal(new string[] { "Datei", "Datenbank", "Ansicht", "Hilfe" }, titles);
			Assert.True(window.IsMdiContainer);
			Assert.True(browser.Visible && diagram.Visible);
			Assert.Same(window, browser.MdiParent);
			Assert.Equal(new Point(0, 0), browser.Location);
			// The diagram starts directly to the right of the browser.
			Assert.Equal(new Point(BendManagerConfiguration.DataBrowserWidth, 0), diagram.Location);
			Assert.Equal("DataBrowser (Unbenannt)", browser.Text);
		}

		[Fact]
		public void open_save_and_save_as_keep_the_file()
		{
			string path = open(TestFiles.basisText());
			Assert.Equal(new string[] { "ROHR1     25", "ROHR2     40" }, items(browser.listBoxGeometry));
			Assert.Equal("DataBrowser (test.bm1)", browser.Text);

			string copy = Path.Combine(TestFiles.tempFolder(), "copy.bm1");
			window.saveFile(copy);
			Assert.Equal(File.ReadAllText(path), File.ReadAllText(copy));
			// Saving under a new path also changes the window titles.
			Assert.Equal("DataDiagram (copy.bm1)", diagram.Text);

			window.file.changeCharge(0, 1, "CH-X");
			// Speichern writes to the last save-as path, which is copy.
			click("Datei", "Speichern");
			Assert.Contains("CH-X", File.ReadAllText(copy));
			Assert.True(window.openFile(copy));
			Assert.Equal(new string[] { "CH-A", "CH-X" }, items(browser.listBoxCharge));
		}

		[Fact]
		public void a_malformed_file_shows_an_error_dialog_naming_the_line()
		{
			open(TestFiles.basisText());
			string[] lines = File.ReadAllLines(TestFiles.bm1(TestFiles.basisText(), 1));
			lines[5] = "xx";
			string bad = Path.Combine(TestFiles.tempFolder(), "bad.bm1");
			File.WriteAllLines(bad, lines);

			using(ModalAnswers answers = new ModalAnswers())
			{
				Assert.False(window.openFile(bad));

				Assert.Contains("Fehler in Zeile:\n6\n", answers.shown[0]);
				Assert.Contains(bad, answers.shown[0]);
			}
			// A failed open leaves the previous file loaded.
			Assert.Equal(2, browser.listBoxGeometry.Items.Count);
		}

		[Fact]
		public void import_and_export_the_database_file()
		{
			Assert.True(window.importDataBase(TestFiles.data("basis.dat")));
			Assert.Equal(new string[] { "ROHR1     25", "ROHR2     40" }, items(browser.listBoxGeometry));

			string export = Path.Combine(TestFiles.tempFolder(), "BASIS.DAT");
			Assert.True(window.exportDataBase(export));
			Assert.Equal(TestFiles.basisText(), File.ReadAllText(export));
		}

		[Fact]
		public void browsing_to_a_sample_shows_its_meta_text()
		{
			open(TestFiles.basisText());
			Assert.Equal(new string[] { "CH-A", "CH-B" }, items(browser.listBoxCharge));
			Assert.Equal(new string[] { "S1", "S2" }, items(browser.listBoxSample));

			browser.listBoxSample.SelectedIndex = 1;
			// Commas become points so the assert holds for either decimal separator.
			string meta = string.Join("\n", browser.commentBox.Lines).Replace(',', '.');
			Assert.Contains(" Sollwinkel: 120.000°\n Rückverformung: 2.000°", meta);

			browser.listBoxGeometry.SelectedIndex = 1;
			Assert.Equal(new string[] { "CH-C" }, items(browser.listBoxCharge));
			Assert.Empty(items(browser.listBoxSample));
			Assert.Empty(browser.commentBox.Text);
		}

		/// <summary>
		/// Renders the current canvas into a bitmap and counts the pixels whose ARGB exactly equals
		/// color.
		/// </summary>
		private int pixels(Color color)
		{
			DiagramCanvas canvas = diagram.diagramCanvas;
			Bitmap bitmap = new Bitmap(canvas.ClientSize.Width, canvas.ClientSize.Height);
			canvas.DrawToBitmap(bitmap, canvas.ClientRectangle);
			int count = 0;
			for(int x = 0; x < bitmap.Width; x++)
				for(int y = 0; y < bitmap.Height; y++)
					if(bitmap.GetPixel(x, y).ToArgb() == color.ToArgb())
						count++;
			return count;
		}

		[Fact]
		public void diagram_draws_the_checked_charges_with_curve_type_and_interval()
		{
			open(TestFiles.basisText());
			Color first = (Color)ProgramConfiguration.colorList[0], second = (Color)ProgramConfiguration.colorList[1];
			int scale = pixels(first);		// the number scale's marks are red too
			Assert.Equal(0, pixels(second));

			browser.listBoxCharge.SetItemChecked(0, true);
			browser.listBoxCharge.SetItemChecked(1, true);

			Assert.Equal(new int[] { 0, 1 }, browser.getCheckedChargesIndices());
			// Checked charges must add pixels of the first color beyond the scale's baseline.
			Assert.True(pixels(first) > scale);
			Assert.True(pixels(second) > 0);
			diagram.comboBoxCurveType.SelectedIndex = 2;
			// The selected curve type is the combo index plus 1.
			Assert.Equal(3, diagram.getSelectedCurveType());
			Assert.Equal(4, diagram.diagramCanvas.showCurveNumber);
			Assert.Equal(180.0, TestFiles.field(diagram.diagramCanvas, "rightIntervalBorder"));
			browser.listBoxCharge.SetItemChecked(0, false);
			browser.listBoxCharge.SetItemChecked(1, false);
			// With nothing checked the result is null, not an empty array.
			Assert.Null(browser.getCheckedChargesIndices());
			Assert.Equal(scale, pixels(first));
		}

		private void mouse(string what, MouseButtons button, double phi)
		{
			DiagramCanvas canvas = diagram.diagramCanvas;
			// Maps phi from 0 to 180 onto x from 30 to the width. For example, with a width of
			// 630, phi 60 gives 30 + 60 · 600 / 180 = 230.
			int x = 30 + (int)(phi * (canvas.ClientSize.Width - 30) / 180);
			typeof(Control).GetMethod(what, BindingFlags.Instance | BindingFlags.NonPublic)
				.Invoke(canvas, new object[] { new MouseEventArgs(button, 1, Math.Min(x, canvas.ClientSize.Width - 1), canvas.ClientSize.Height / 2, 0) });
			Application.DoEvents();
		}

		private double[] interval()
		{
			double awu, awo;
			// Charge 1 of geometry 0. The borders are rounded to whole degrees because the mouse
			// position only places them to within about a pixel.
			window.file.collectIntervalData(0, 1, out awu, out awo);
			return new double[] { Math.Round(awu), Math.Round(awo) };
		}

		private double curve1c()
		{
			double c, n, d;
			window.file.getCurveParameters(1, "ROHR1", 25, "CH-A", out c, out n, out d);
			return c;
		}

		[Fact]
		public void dragging_or_typing_an_interval_border_refits_the_curves()
		{
			open(TestFiles.basisText());
			browser.listBoxCharge.SetItemChecked(0, true);
			// The count is unused; the call renders the canvas once before dragging.
			pixels(Color.Red);
			Assert.NotEqual(-1e+19, curve1c());

			mouse("OnMouseDown", MouseButtons.Left, 0);
			mouse("OnMouseMove", MouseButtons.Left, 30);
			// Dragging from 0° to 60° moves the left border to 60°.
			mouse("OnMouseUp", MouseButtons.Left, 60);

			Assert.Equal(60, interval()[0], 0);
			Assert.Equal(-1e+19, curve1c());		// 90° and 120° are left: too few points for c*phi^n+d
			Assert.Equal(new int[] { 0 }, browser.getCheckedChargesIndices());

			using(ModalAnswers answers = new ModalAnswers(delegate(Form form)
				{
					((IntervalBordersDialog)form).textBox1.Text = "30";
					((IntervalBordersDialog)form).textBox2.Text = "150,7";
					ModalAnswers.click("OK")(form);
				}))
			{
				// A right click opens the IntervalBordersDialog that the handler above fills in.
				mouse("OnMouseDown", MouseButtons.Right, 180);
			}
			Assert.Equal(new double[] { 30, 151 }, interval());
			Assert.NotEqual(-1e+19, curve1c());

			click("Ansicht", "DataDiagram");
			click("Ansicht", "DataDiagram");		// hidden and shown again
			// With the browser closed, no geometry is selected, so the drag only brings up one
			// message.
			browser.Close();
			Application.DoEvents();
			using(ModalAnswers answers = new ModalAnswers())
			{
				mouse("OnMouseDown", MouseButtons.Left, 30);
				mouse("OnMouseUp", MouseButtons.Left, 45);

				Assert.Single(answers.shown);		// asks once for a geometry
			}
		}

		[Fact]
		public void a_new_sample_entered_in_the_wizard_appears_in_the_browser()
		{
			open(TestFiles.basisText());
			click("Datenbank", "Neue Probe...");
			NewSampleInput step1 = (NewSampleInput)Array.Find(window.MdiChildren, delegate(Form form) { return form is NewSampleInput; });
			NewSampleInputDialog wizard = (NewSampleInputDialog)TestFiles.field(step1, "parent");
			step1.comboBox1.Text = "ROHR3";
			// The radius 30.5 is expected to appear later as "ROHR3     30.5".
			step1.setRadius(30.5);
			step1.comboBox2.Text = "CH-N";
			step1.numericUpDown1.Value = 1;
			step1.numericUpDown2.Value = 1;
			ModalAnswers.button(step1, "Weiter >").PerformClick();
			wizard.input2.texts[0].Text = "90";
			ModalAnswers.button(wizard.input2, "Weiter >").PerformClick();
			// Triples of x, y and z for the points (0,0,0), (100,0,0) and (100,100,0). i % 3 picks
			// the column and i / 3 the row.
			string[] points = { "0", "0", "0", "100", "0", "0", "100", "100", "0" };
			for(int i = 0; i < 9; i++)
				(i % 3 == 0 ? wizard.input3.xTexts : i % 3 == 1 ? wizard.input3.yTexts : wizard.input3.zTexts)[i / 3].Text = points[i];
			wizard.input3.textBox1.Text = "M1";
			ModalAnswers.button(wizard.input3, "button2").PerformClick();

			// The two Ja answers confirm the new geometry and the new charge. The third message,
			// the success notice, is closed without a handler.
			using(ModalAnswers answers = new ModalAnswers(ModalAnswers.click("Ja"), ModalAnswers.click("Ja")))
			{
				ModalAnswers.button(wizard.input4, "Eintragen").PerformClick();

				Assert.Contains("Die Geometrie", answers.shown[0]);
				Assert.Contains("Die Charge", answers.shown[1]);
				Assert.Contains("Der Eintrag wurde in die Datenbank eingefügt!", answers.shown[2]);
			}
			Application.DoEvents();
			Assert.Equal(new string[] { "ROHR1     25", "ROHR2     40", "ROHR3     30.5" }, items(browser.listBoxGeometry));
			browser.listBoxGeometry.SelectedIndex = 2;
			Assert.Equal(new string[] { "CH-N" }, items(browser.listBoxCharge));
			browser.listBoxCharge.SelectedIndex = 0;
			Assert.Equal(new string[] { "M1" }, items(browser.listBoxSample));
			// Entering the sample closes the last wizard step.
			Assert.False(wizard.input4.Visible);
		}

		[Fact]
		public void editing_geometry_charge_and_sample_updates_the_browser()
		{
			open(TestFiles.basisText());
			// The four handlers are used in turn by the four dialogs the menu clicks open. The
			// last one blanks the charge name, which leads to the error at shown[4].
			using(ModalAnswers answers = new ModalAnswers(
				delegate(Form form)
				{
					((EditGeometryDialog)form).textBox1.Text = "ROHR9";
					((EditGeometryDialog)form).textBox2.Text = "26,5";
					ModalAnswers.click("OK")(form);
				},
				delegate(Form form)
				{
					((EditChargeDialog)form).textBox1.Text = "CH-Z";
					ModalAnswers.click("OK")(form);
				},
				delegate(Form form)
				{
					((EditSampleDialog)form).textBox1.Text = "S1 neu";
					ModalAnswers.click("Änderung speichern")(form);
				},
				delegate(Form form)
				{
					((EditChargeDialog)form).textBox1.Text = "";
					ModalAnswers.click("OK")(form);
				}))
			{
				click("Datenbank", "Geometrie bearbeiten...");
				click("Datenbank", "Charge bearbeiten...");
				click("Datenbank", "Probe bearbeiten...");
				click("Datenbank", "Charge bearbeiten...");

				Assert.Contains("Die Charge konnte nicht geändert werden", answers.shown[4]);
			}
			Assert.Equal(new string[] { "ROHR9     26.5", "ROHR2     40" }, items(browser.listBoxGeometry));
			Assert.Equal(new string[] { "CH-Z", "CH-B" }, items(browser.listBoxCharge));
			Assert.Equal(new string[] { "S1 neu", "S2" }, items(browser.listBoxSample));
			// After the edits, the selection stays on the first item of each list.
			Assert.Equal(new int[] { 0, 0, 0 }, new int[] { browser.getSelectedGeometryIndex(), browser.getSelectedChargeIndex(), browser.getSelectedSampleIndex() });
		}

		[Fact]
		public void a_sample_with_a_coordinate_that_is_no_number_is_not_saved()
		{
			open(TestFiles.basisText());
			// The dialog gets a copy of sample 0 of charge 0 of geometry 0, so the loaded file is
			// unchanged unless it is saved.
			EditSampleDialog dialog = new EditSampleDialog(0, 0, window.file.getSampleCopy(0, 0, 0), window.file);
			dialog.Show();
			dialog.textBox1.Text = "Probebiegung mit einem Namen, der mit seinen Leerzeichen länger als achtzig Zeichen ist";
			dialog.zTexts[0].Text = "null";		// the angles stay as they were
			using(ModalAnswers answers = new ModalAnswers())
			{
				ModalAnswers.button(dialog, "Änderung speichern").PerformClick();
				// "S1 neu" plus 78 blanks is 84 characters. The second message is about the
				// coordinate, so trailing blanks do not count toward the 80-character limit.
				dialog.textBox1.Text = "S1 neu" + new string(' ', 78);
				ModalAnswers.button(dialog, "Änderung speichern").PerformClick();

				Assert.Contains("maximal 80 Zeichen", answers.shown[0]);
				Assert.Contains("Mindestens eine Koordinate ist keine gültige Zahl", answers.shown[1]);
			}
			// Neither attempt closes the dialog with OK.
			Assert.NotEqual(DialogResult.OK, dialog.DialogResult);
			dialog.Close();
		}

		[Fact]
		public void deleting_asks_first_and_the_selection_falls_back_to_an_existing_item()
		{
			open(TestFiles.basisText());
			browser.listBoxSample.SelectedIndex = 1;
			// Answers, in order: Ja deletes S2, Nein keeps the first charge, Ja deletes CH-B, Ja
			// deletes ROHR1.
			using(ModalAnswers answers = new ModalAnswers(ModalAnswers.click("Ja"), ModalAnswers.click("Nein"), ModalAnswers.click("Ja"), ModalAnswers.click("Ja")))
			{
				click("Datenbank", "Probe löschen");
				Assert.Equal(new string[] { "S1" }, items(browser.listBoxSample));
				Assert.Equal(0, browser.getSelectedSampleIndex());
				// Deleting S2 leaves ROHR1 with two angles.
				Assert.Equal(2, window.file.getAngles("ROHR1", 25).Count);

				click("Datenbank", "Charge löschen");
				Assert.Equal(new string[] { "CH-A", "CH-B" }, items(browser.listBoxCharge));
				browser.listBoxCharge.SelectedIndex = 1;
				click("Datenbank", "Charge löschen");
				Assert.Equal(new string[] { "CH-A" }, items(browser.listBoxCharge));
				// After CH-B goes, the selection falls back to the remaining first charge.
				Assert.Equal(0, browser.getSelectedChargeIndex());

				click("Datenbank", "Geometrie löschen");
				Assert.Equal(new string[] { "ROHR2     40" }, items(browser.listBoxGeometry));
				Assert.Equal(new string[] { "CH-C" }, items(browser.listBoxCharge));
				Assert.Contains("Soll die Probe", answers.shown[0]);
			}

			// Neu gives an empty database, so no geometry can be selected.
			click("Datei", "Neu");
			using(ModalAnswers answers = new ModalAnswers())
			{
				click("Datenbank", "Probe löschen");
				Assert.Contains("Es wurde keine Geometrie ausgewählt.", answers.shown[0]);
			}
		}

		[Fact]
		public void checking_the_database_answers_all_right_or_shows_the_calculators_log()
		{
			open(TestFiles.basisText());
			using(ModalAnswers answers = new ModalAnswers())
			{
				click("Datenbank", "Datenbank prüfen");
				Assert.Contains("Alles in Ordnung", answers.shown[0]);

				// The broken file is opened while the same answers are still active, so its report
				// is shown[1].
				open(brokenBasis());
				click("Datenbank", "Datenbank prüfen");
				Assert.Contains("Fehler in Datenbank (Error 1)", answers.shown[1]);
				Assert.Contains("der Winkel 50 ist kein Sollwinkel der Geometrie 1", answers.shown[1]);
			}
		}

		[Fact]
		public void a_calculator_that_writes_no_result_is_reported()
		{
			open(TestFiles.basisText());
			string calculator = ProgramConfiguration.EXTERNAL_PROG_1_PATH + ProgramConfiguration.EXTERNAL_PROG_1_NAME;
			// The calculator is replaced by a script that only deletes BASIS.DAT. chmod makes it
			// executable.
			File.WriteAllText(calculator, "#!/bin/sh\nrm BASIS.DAT\n");		// ends without error.dat, rlog.dat and BASIS.DAT
			System.Diagnostics.Process.Start("chmod", "+x " + calculator).WaitForExit();
			using(ModalAnswers answers = new ModalAnswers())
			{
				click("Datenbank", "Datenbank prüfen");
				// The direct call repeats the failing check and adds the second message.
				Assert.False(((BendLibrary.App.BMFile)window.file).checkDataBase());

				Assert.Contains("error.dat\" konnte nicht geöffnet werden", answers.shown[0]);
				Assert.Contains("error.dat\" konnte nicht geöffnet werden", answers.shown[1]);
				// Recalculating needs BASIS.DAT back from the calculator, so it fails and reports
				// that file.
				Assert.False(window.file.recalculateCurveParameters());
				Assert.Contains("BASIS.DAT\" konnte nicht geöffnet werden", answers.shown[2]);
			}
		}

		[Fact]
		public void recalculating_restores_the_curve_parameters_from_the_charges()
		{
			string[] lines = TestFiles.basisText().Split('\n');
			// The line holds three 20-character fields: c at 0, n at 20 and d at 40.
			string curve3 = lines[34];
			lines[34] = "     .0000000000E+00     .0000000000E+00     .0000000000E+00";		// curve 3 of CH-A
			open(string.Join("\n", lines));
			double c, n, d;
			window.file.getCurveParameters(3, "ROHR1", 25, "CH-A", out c, out n, out d);
			Assert.Equal(new double[] { 0, 0, 0 }, new double[] { c, n, d });

			click("Datenbank", "Kurvenparameter neu berechnen");

			window.file.getCurveParameters(3, "ROHR1", 25, "CH-A", out c, out n, out d);
			// Constants.english parses the fields with '.' as the decimal separator.
			Assert.Equal(double.Parse(curve3.Substring(0, 20), Constants.english), c, 8);
			Assert.Equal(double.Parse(curve3.Substring(40, 20), Constants.english), d, 8);
		}

		[Fact]
		public void view_menu_shows_hides_and_arranges_the_windows()
		{
			click("Ansicht", "DataBrowser");
			Assert.False(browser.Visible);
			Assert.False(menu("Ansicht", "DataBrowser").Checked);
			click("Ansicht", "DataBrowser");
			Assert.True(browser.Visible);
			Assert.True(menu("Ansicht", "DataBrowser").Checked);

			diagram.Close();
			Application.DoEvents();
			// Closing the diagram clears the field rather than hiding the window.
			Assert.Null(diagram);
			Assert.False(menu("Ansicht", "DataDiagram").Checked);
			click("Ansicht", "DataDiagram");
			Assert.True(diagram.Visible);
			Assert.True(menu("Ansicht", "DataDiagram").Checked);

			browser.Location = new Point(100, 50);
			// Arranging puts the browser back at the origin with its configured width.
			click("Ansicht", "Fenster anordnen");
			Assert.Equal(new Point(0, 0), browser.Location);
			Assert.Equal(BendManagerConfiguration.DataBrowserWidth, browser.Width);
		}

		[Fact]
		public void the_help_menu_shows_the_about_dialog()
		{
			using(ModalAnswers answers = new ModalAnswers())
			{
				click("Hilfe", "Über...");

				Assert.Contains("BendManager v1.0", answers.shown[0]);
				Assert.Contains("Projekt-Webseite", answers.shown[0]);
			}
		}
	}
}

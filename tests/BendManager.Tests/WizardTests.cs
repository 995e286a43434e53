/*
 * Drives the new-sample wizard and the interval-borders dialog on the test thread by setting their
 * controls and clicking their buttons, then checks the wizard's step counter and the data it
 * collected. startWizard loads basis.dat into an in-memory file so step 1 offers the existing pipe
 * names, and each wizard test fills step 1 through fillStep1. Error dialogs opened by the code
 * under test are caught by a ModalAnswers with no answers, which closes them and keeps their texts
 * so the tests can count and search them.
 */
using System;
using System.IO;
using System.Text;
using System.Windows.Forms;
using BendLibrary.App;
using BendLibrary.Dialogs;
using BendLibrary.Helpers;
using Xunit;

namespace BendManager.Tests
{
	/// <summary>
	/// The new-sample wizard and the interval dialog of BendLibrary, shown on the display (Xvfb).
	/// </summary>
	public class WizardTests
	{
		private static NewSampleInputDialog startWizard(Form parent)
		{
			BMFile file = new BMFile(null, "test");
			// the file is built empty and then imports the test data, which is where the ROHR1 and
			// ROHR2 entries checked in the first test come from.
			file.importDataBase(new StreamReader(new MemoryStream(Encoding.UTF8.GetBytes(TestFiles.basisText()))));
			NewSampleInputDialog dialog = new NewSampleInputDialog(parent, file);
			dialog.start();
			// processes pending window messages after start, so the tests act on a shown step.
			Application.DoEvents();
			return dialog;
		}

		private static void fillStep1(NewSampleInput step1, string name, string radius, int bends, int measures)
		{
			step1.comboBox1.Text = name;
			((TextBox)step1.Controls["textBox1"]).Text = radius;
			step1.comboBox2.Text = "CH-N";
			step1.numericUpDown1.Value = bends;
			step1.numericUpDown2.Value = measures;
		}

		[Fact]
		public void wizard_goes_from_step_1_to_step_4_and_fills_the_sample_data()
		{
			Form parent = new Form();
			NewSampleInputDialog dialog = startWizard(parent);
			Assert.Equal(new object[] { "ROHR1", "ROHR2" }, new object[] { dialog.input1.comboBox1.Items[0], dialog.input1.comboBox1.Items[1] });
			// the radius uses a comma and is later read back as 30.5. Two bends give step 2 two
			// angle fields, and one measure gives step 3 a single measurement of four points.
			fillStep1(dialog.input1, "ROHR3", "30,5", 2, 1);

			ModalAnswers.button(dialog.input1, "Weiter >").PerformClick();
			Assert.Equal(2, dialog.actualNewSampleInput);
			dialog.input2.texts[0].Text = "45";
			dialog.input2.texts[1].Text = "90.5";
			ModalAnswers.button(dialog.input2, "Weiter >").PerformClick();
			Assert.Equal(3, dialog.actualNewSampleInput);
			NewSampleInput3 step3 = dialog.input3;
			step3.textBox1.Text = "Messung 1";
			// the twelve values fill four points as x, y, z in turn, so i = 6 goes to xTexts[2] as
			// 171,934 and i = 10 goes to yTexts[3] as 143.78, matching the assertions below.
			string[] points = { "0", "0", "0", "100", "0", "0", "171,934", "69.466", "0", "105.021", "143.78", "0" };
			for(int i = 0; i < 12; i++)
				(i % 3 == 0 ? step3.xTexts : i % 3 == 1 ? step3.yTexts : step3.zTexts)[i / 3].Text = points[i];
			// step 3's next button is found by its name, not its text.
			ModalAnswers.button(step3, "button2").PerformClick();

			Assert.Equal(4, dialog.actualNewSampleInput);
			Assert.True(dialog.input4.Visible);
			Assert.False(step3.Visible);
			NewSampleArray data = dialog.data;
			Assert.Equal("ROHR3", data.shortName);
			Assert.Equal(30.5, data.radius);
			Assert.Equal("CH-N", data.chargeName);
			Assert.Equal(new double[] { 45, 90.5 }, new double[] { data.getTargetAngle(0), data.getTargetAngle(1) });
			Assert.Equal("Messung 1", data.getMeasureName(0));
			Assert.Equal(171.934, data.getMeasureValues(0).getMeasurePoint(2).x);
			Assert.Equal(143.78, data.getMeasureValues(0).getMeasurePoint(3).y);

			ModalAnswers.button(dialog.input4, "< Zurück").PerformClick();
			Assert.Equal(3, dialog.actualNewSampleInput);
			// going back keeps the entered value, and Replace makes the check independent of which
			// decimal separator the field shows.
			Assert.Equal("171.934", dialog.input3.xTexts[2].Text.Replace(',', '.'));
			dialog.input3.Close();
			parent.Dispose();
		}

		/// <summary>
		/// each row gives the step 1 values, an optional first angle for step 2, and a text the
		/// single error dialog must contain. A null angle means step 1 itself must refuse, so the
		/// wizard stays at step 1; otherwise it stays at step 2.
		/// </summary>
		[Theory]
		[InlineData("", "25", 2, 1, null, "Rohrbezeichnung")]
		[InlineData("ROHR3", "zehn", 2, 1, null, "Radius")]
		[InlineData("ROHR3", "25", 0, 1, null, "mindestens ein Bogen")]
		[InlineData("ROHR1", "25", 1, 1, "abc", "keine Zahl")]
		[InlineData("ROHR1", "25", 1, 1, "45,005", "zu nahe")]
		public void wizard_refuses_bad_input_with_an_error_dialog(string name, string radius, int bends, int measures, string angle, string message)
		{
			Form parent = new Form();
			NewSampleInputDialog dialog = startWizard(parent);
			fillStep1(dialog.input1, name, radius, bends, measures);
			using(ModalAnswers answers = new ModalAnswers())
			{
				ModalAnswers.button(dialog.input1, "Weiter >").PerformClick();
				if(angle != null)
				{
					// no dialog yet shows that step 1 was accepted before the bad angle is tried.
					Assert.Empty(answers.shown);
					dialog.input2.texts[0].Text = angle;
					ModalAnswers.button(dialog.input2, "Weiter >").PerformClick();
				}

				Assert.Single(answers.shown);
				Assert.Contains(message, answers.shown[0]);
				Assert.Equal(angle == null ? 1 : 2, dialog.actualNewSampleInput);
			}
			parent.Dispose();
		}

		/// <summary>
		/// the borders are preset to 0 and 180; each row states whether OK is reached without an
		/// error dialog.
		/// </summary>
		[Theory]
		[InlineData("30,5", "180", true)]
		[InlineData("10.5", "90", true)]
		[InlineData("-1", "90", false)]
		[InlineData("0", "181", false)]
		[InlineData("100", "100,5", false)]
		[InlineData("abc", "90", false)]
		public void interval_dialog_accepts_only_borders_the_diagram_accepts(string left, string right, bool accepted)
		{
			IntervalBordersDialog dialog = new IntervalBordersDialog();
			dialog.setIntervalBorders(0, 180);
			dialog.Show();
			dialog.textBox1.Text = left;
			dialog.textBox2.Text = right;
			using(ModalAnswers answers = new ModalAnswers())
			{
				dialog.button1.PerformClick();

				Assert.Equal(accepted ? 0 : 1, answers.shown.Count);
			}
			Assert.Equal(accepted, dialog.DialogResult == DialogResult.OK);
			if(accepted)
				Assert.Equal(double.Parse(left.Replace(',', '.'), BendLibrary.Config.Constants.english), dialog.LeftBorder);
			dialog.Dispose();
		}
	}
}

/*
 * Drives CalibrationForm and its dialogs through the UI: choosing a language, switching to Russian
 * texts, creating a project, closing with unsaved changes, changing board and square sizes, and
 * input filtering in the dialogs. Modal dialogs are answered by handlers registered before the
 * call that opens them, and nested handlers are registered inside the outer one for dialogs that
 * open later. Detection-module state is read back through CalibrationForm's static cb functions,
 * and private fields are read through the Get and Control helpers or reflection.
 */
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Resources;
using System.Windows.Forms;
using Xunit;

namespace CalibrationToolbox.Tests
{
	public class WindowTests
	{
		/// <summary>
		/// The resource manager reads the application's own myRes resources, found through the
		/// assembly that holds FieldSize, so expected texts come from the same source the window
		/// uses.
		/// </summary>
		static readonly ResourceManager rm = new ResourceManager("CalibrationToolbox.myRes", typeof(FieldSize).Assembly);

		[Fact]
		public void FirstStartStoresTheChosenLanguage()
		{
			// No language is stored, so the form constructor must ask for one; the handler answers
			// the SelectLanguage dialog with Russian.
			string appDir = TestData.SaveLanguage("");
			Dialogs.Answer<SelectLanguage>(d =>
			{
				Dialogs.Control<RadioButton>(d, "RussianRadio").Checked = true;
				Dialogs.Control<Button>(d, "OK_but").PerformClick();
			});
			CalibrationForm form = new CalibrationForm(appDir);
			try
			{
				Assert.Equal("ru-RU", Dialogs.Control<CultureInfo>(form, "culture").Name);
				// The choice must reach both the form's culture and the stored settings, so that
				// later starts skip the question.
				Assert.Equal("ru-RU", Dialogs.Control<SettingsReader>(form, "MySettings").GetSelLanguage());
			}
			finally
			{
				form.Dispose();
			}
		}

		[Fact]
		public void LanguageMenuReloadsTheTextsInRussian()
		{
			TestForm form = new TestForm();
			form.Show();
			try
			{
				CultureInfo ru = new CultureInfo("ru-RU");
				form.Call("RussianMenu_Click", null, EventArgs.Empty);
				MenuItem file = form.Get<MenuItem>("FileMenu");
				// Menu texts carry a leading & for the access key, so it is added before comparing
				// with the raw resource string.
				Assert.Equal("&" + rm.GetString("FileMenu", ru), file.Text);
				Assert.NotEqual("&" + rm.GetString("FileMenu", CultureInfo.InvariantCulture), file.Text);
				Assert.Equal(rm.GetString("ObjDetectPage", ru), form.Get<TabPage>("ObjDetectPage").Text);

				// Every key the English resources hold has its Russian text.
				ResourceSet ruSet = rm.GetResourceSet(ru, true, false);
				// tryParents is false for the Russian set, so a missing Russian key is not filled
				// in from the neutral resources and shows up as an empty value.
				foreach (DictionaryEntry entry in rm.GetResourceSet(CultureInfo.InvariantCulture, true, false))
					Assert.False(string.IsNullOrEmpty(ruSet.GetString((string)entry.Key)), (string)entry.Key);
			}
			finally
			{
				form.Discard();
			}
		}

		[Fact]
		public void NewProjectHandsTheBoardsToTheDetectionModule()
		{
			TestForm form = new TestForm();
			form.Show();
			try
			{
				// The count dialog is answered with one board, and the NewProjectForm it leads to
				// is answered inside it; the height is left as shown, and 6 is expected for it.
				Dialogs.Answer<TemplateCount>(d =>
				{
					Dialogs.Control<TextBox>(d, "NumTemplates").Text = "1";
					Dialogs.Answer<NewProjectForm>(n =>
					{
						Dialogs.Control<TextBox>(n, "EditWidth").Text = "7";
						Dialogs.Control<TextBox>(n, "FieldSizeEdit").Text = "25";
						Dialogs.Control<Button>(n, "OK_but").PerformClick();
					});
					Dialogs.Control<Button>(d, "OK_but").PerformClick();
				});
				form.NewProject();
				Assert.Equal(1, CalibrationForm.cbGetBoardCount());
				Assert.Equal(7, CalibrationForm.cbGetBoardWidth(0));
				Assert.Equal(6, CalibrationForm.cbGetBoardHeight(0));
				Assert.Equal(25.0, CalibrationForm.cbGetFieldSize(0));
			}
			finally
			{
				form.Discard();
			}
		}

		[Fact]
		public void CloseAsksBeforeDroppingUnsavedChanges()
		{
			TestData.ClearImages();
			TestForm form = new TestForm();
			form.Show();
			try
			{
				MyTreeView tree = form.Get<MyTreeView>("ImageTree");
				Assert.True(form.Add(TestData.SaveBoard("close.png")));
				// Marking the project as changed makes closing ask whether to save.
				form.Set("bSaveUpdate", true);

				Dialogs.AnswerMessage(DialogResult.Cancel);
				Assert.False(form.CloseCurrentProject());
				Assert.Single(tree.Nodes);

				// Yes with the Save As dialog cancelled asks again; that answer is the one that counts.
				form.Set("m_sPathToProject", "");
				foreach (DialogResult again in new DialogResult[] { DialogResult.Cancel, DialogResult.No })
				{
					Dialogs.AnswerMessage(DialogResult.Yes);
					Dialogs.Answer<Form>(f => { Dialogs.AnswerMessage(again); f.DialogResult = DialogResult.Cancel; }, f => f.GetType().Name == "DialogForm");
					// After the cancelled Save As the question comes again: Cancel keeps the
					// single node and returns false, No drops it and returns true, so the loop
					// ends with an empty tree.
					Assert.Equal(again == DialogResult.No, form.CloseCurrentProject());
					Assert.Equal(again == DialogResult.No ? 0 : 1, tree.Nodes.Count);
				}
				Assert.Empty(tree.Nodes);
				// The module writes the path into a caller-sized buffer; an empty string for index
				// 0 shows that closing also cleared the module's image list.
				System.Text.StringBuilder path = new System.Text.StringBuilder(2048);
				CalibrationForm.cbGetImagePath(0, path);
				Assert.Equal("", path.ToString());
			}
			finally
			{
				form.Discard();
			}
		}

		[Fact]
		public void ObjectAndSquareSizeDialogsHandTheirSizesToTheModule()
		{
			Assert.Equal(1, CalibrationForm.cbSetBoardSize(1, new int[] { 9 }, new int[] { 6 }));
			Assert.Equal(1, CalibrationForm.cbSetFieldSize(1, new double[] { 30 }));
			TestData.ClearImages();
			TestForm form = new TestForm();
			form.Show();
			try
			{
				MyTreeView tree = form.Get<MyTreeView>("ImageTree");
				Assert.True(form.Add(TestData.SaveBoard("size.png")));
				form.DetectImage(tree.Nodes[0]);
				Dialogs.Answer<BoardSize>(d =>
				{
					Dialogs.Control<TextBox>(d, "EditWidth").Text = "7";
					Dialogs.Control<TextBox>(d, "EditHeight").Text = "4";
					Dialogs.Control<Button>(d, "OK_but").PerformClick();
				});
				form.Call("ObjSizeMenu_Click", null, EventArgs.Empty);
				Assert.Equal(7, CalibrationForm.cbGetBoardWidth(0));
				Assert.Equal(4, CalibrationForm.cbGetBoardHeight(0));
				// The old detection is dropped from the tree and the picture as it is in the module.
				Assert.Equal(form.Get<System.Drawing.Color>("m_NeverTryDetect"), tree.Nodes[0].ForeColor);
				double[] x = null, y = null;
				Assert.False(form.Get<CalibPictureBox>("PicBox").GetDetectedPoints(ref x, ref y, 0));

				Dialogs.Answer<FieldSize>(d =>
				{
					Dialogs.Control<TextBox>(d, "FieldSizeEdit").Text = "12.5";
					Dialogs.Control<Button>(d, "OK_but").PerformClick();
				});
				form.Call("FieldSizeMenu_Click", null, EventArgs.Empty);
				Assert.Equal(12.5, CalibrationForm.cbGetFieldSize(0));

				// With two boards, a new width of one and a new height of the other drop the points of both.
				Assert.Equal(1, CalibrationForm.cbSetBoardSize(2, new int[] { 9, 5 }, new int[] { 6, 4 }));
				CalibPictureBox box = form.Get<CalibPictureBox>("PicBox");
				// Placeholder points for boards 0 and 1 on image 0 must both be cleared by the
				// size change below.
				box.SetDetectedPoints(new double[] { 1 }, new double[] { 1 }, 0, 0);
				box.SetDetectedPoints(new double[] { 1 }, new double[] { 1 }, 0, 1);
				box.CurrentBoard = 1;
				box.PointAlign = 4;
				Dialogs.Answer<BoardSize>(d =>
				{
					Dialogs.Control<TextBox>(d, "EditWidth").Text = "7";
					// Switching the list to board 1 between the two edits applies the width to
					// board 0 and the height to board 1.
					d.BoardsList.SelectedIndex = 1;
					Dialogs.Control<TextBox>(d, "EditHeight").Text = "6";
					Dialogs.Control<Button>(d, "OK_but").PerformClick();
				});
				form.Call("ObjSizeMenu_Click", null, EventArgs.Empty);
				Assert.Equal(7, CalibrationForm.cbGetBoardWidth(0));
				Assert.Equal(6, CalibrationForm.cbGetBoardHeight(1));
				// The private per-image list is read by reflection; entry 0 holds one slot per
				// board, and both must be null.
				ArrayList points = (ArrayList)((ArrayList)typeof(CalibPictureBox).GetField("m_vDetectedPointsX",
					System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(box))[0];
				Assert.Equal(new object[] { null, null }, points.ToArray());
			}
			finally
			{
				form.Discard();
			}
		}

		[Fact]
		public void RefusedCharactersBeepAndAreDropped()
		{
			using (TemplateCount d = new TemplateCount(new CultureInfo("en-US")))
			{
				TextBox box = Dialogs.Control<TextBox>(d, "NumTemplates");
				box.Text = "0";
				// A 0 is refused, leaving the box empty, and a 7 comes back as 5.
				Assert.Equal("", box.Text);
				box.Text = "7";
				Assert.Equal("5", box.Text);
			}
			using (NewProjectForm d = new NewProjectForm(new CultureInfo("en-US"), 1))
			{
				d.Show();
				TextBox box = Dialogs.Control<TextBox>(d, "EditWidth");
				box.Text = "0";
				Assert.Equal("", box.Text);
				// The preview of an empty box shows the bad-size notice, not a message box.
				PictureBox preview = Dialogs.Control<PictureBox>(d, "pictureBox_CalibrationObject");
				// The queued OK answers a message box, in case one is shown, so the test cannot
				// block if the preview does not show the notice.
				Dialogs.AnswerMessage(DialogResult.OK);
				preview.Refresh();
				Assert.True(Dialogs.Control<Label>(d, "m_BadSizeText").Visible);

				// A comma is a decimal separator too, in the stored size and in the preview.
				box.Text = "9";
				TextBox size = Dialogs.Control<TextBox>(d, "FieldSizeEdit");
				// The comma-written size must be stored as 2.5 in both the per-board array and the
				// single value.
				size.Text = "2,5";
				preview.Refresh();
				Assert.Equal(2.5, d.m_aFieldSizeValue[0]);
				Assert.Equal(2.5, d.m_dFieldSizeValue);

				// A refused box keeps the focus from the other boxes, but not from Cancel, and
				// the dialog still closes.
				size.Focus();
				// An emptied size box is refused, yet Cancel can still take the focus and Close
				// still hides the dialog.
				size.Text = "";
				Button cancel = Dialogs.Control<Button>(d, "CancelBut");
				cancel.Focus();
				Assert.True(cancel.Focused);
				d.Close();
				Assert.False(d.Visible);
			}
		}

		[Fact]
		public void HelpFilesShipForBothLanguages()
		{
			string appDir = AppDomain.CurrentDomain.BaseDirectory;
			// The help file names come from the resources for each culture and are resolved
			// against the application's base directory.
			Assert.True(File.Exists(Path.Combine(appDir, rm.GetString("HelpFileName", new CultureInfo("en-US")))));
			Assert.True(File.Exists(Path.Combine(appDir, rm.GetString("HelpFileNameRu", new CultureInfo("ru-RU")))));
		}
	}
}

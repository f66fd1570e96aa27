using System;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace CalibrationToolbox
{
	#region Settings file structure (cbSettings.dat)
	// Settings array
	// 1 Textbox with selected directory
	// 2 Selected Language
	#endregion


	public class SettingsReader
	{
		private string m_sAppDirectory;
		private string m_sSettingsFile;
		private System.Array SettingsArray; 
		private bool m_bFirstStart;

		/*! Constructor; Loads the file with settings if exist */
		public SettingsReader(string in_sAppDirectory)
		{
			m_sAppDirectory = in_sAppDirectory;

			// Look for settings file in user application directory
			System.String strUserAppData = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData);
			strUserAppData = Path.Combine(strUserAppData, @"ALLETIXCalibrationToolbox");

			if (!Directory.Exists(strUserAppData))
			{
				Directory.CreateDirectory(strUserAppData);
			}

			m_sSettingsFile = Path.Combine(strUserAppData, "cbSettings.dat");

			// Slot 0 holds the last selected directory and slot 1 the language, matching the line
			// order of the file.
			SettingsArray = Array.CreateInstance(typeof(System.String), 2);

			Load();
		}

		/*! Destructor; Saves the settings */
		~SettingsReader()
		{
			// Saving happens in the finalizer, so the file is only written when the object is
			// collected or the program exits. A failed save has shown its message; its exception
			// goes no further, since one thrown from a finalizer ends the process.
			try
			{
				Save();
			}
			catch (Exception)
			{
			}
		}

		/*! Reads last selected directory from settings*/
		public System.String GetSelDir()
		{
			return (System.String)SettingsArray.GetValue(0);
		}

		public void SetSelDir(System.String in_sLastSelDir)
		{
			SettingsArray.SetValue(in_sLastSelDir, 0);
		}

		/*! Reads last selected language from settings*/
		public System.String GetSelLanguage()
		{
			return (System.String)SettingsArray.GetValue(1);
		}

		public void SetSelLanguage(System.String in_sLanguageName)
		{
			SettingsArray.SetValue(in_sLanguageName, 1);
		}

		/*! Returns application directory */
		public System.String GetAppDirectory()
		{
			return m_sAppDirectory;
		}

		/*! Saves array with settings as a text file, one value per line */
		private void Save()
		{
			// FileMode.Create truncates the existing file before writing, so an exception thrown
			// while writing leaves it partly written.
			FileStream mySettingsFile = new FileStream(m_sSettingsFile, FileMode.Create);
			StreamWriter settingsWriter = new StreamWriter(mySettingsFile, Encoding.UTF8);
			
			try
			{
				for (int i = 0; i < SettingsArray.Length; i++)
				{
					settingsWriter.WriteLine((System.String)SettingsArray.GetValue(i));
				}
			}
			catch (IOException e)
			{
				MessageBox.Show(e.Message);
				throw;
			}
			finally
			{
				settingsWriter.Close();
			}
		}

		/*! Loads array with settings */
		private void Load()
		{
			if (File.Exists(m_sSettingsFile))
			{
				System.String[] lines = File.ReadAllLines(m_sSettingsFile, Encoding.UTF8);

				for (int i = 0; i < SettingsArray.Length; i++)
				{
					// A file with fewer lines than there are settings leaves the missing entries
					// empty, not null.
					System.String sValue = i < lines.Length ? lines[i] : "";
					// A line containing a null character is replaced by an empty string, so a
					// damaged file yields empty settings rather than a bad path or language.
					if (sValue.IndexOf('\0') >= 0)
						sValue = "";
					SettingsArray.SetValue(sValue, i);
				}

				SetFirstStart(false);
			}
			else
			{
				SettingsArray.SetValue("", 0);
				SettingsArray.SetValue("", 1);
				SetFirstStart(true);
			}
		}

		/*! Sets true in first run of application */
		private void SetFirstStart(Boolean NewValue)
		{
			m_bFirstStart = NewValue;
		}

		/*! Returns true in first run of application */
		public Boolean GetFirstStart()
		{
			return m_bFirstStart;
		}

	}


}

namespace AltaVel
{
	using System;
	using System.IO;

	/// <summary>
	/// Reads values from an .ini file such as an Internet shortcut (.url), in managed code.
	/// Section and key names match without regard to case.
	/// </summary>
	public class IniFile
	{
		private string m_path;

		public IniFile(string path)
		{
			m_path = path;
		}

		/// <summary>
		/// The value of key in section, or an empty string when either is missing.
		/// </summary>
		public string IniReadValue(string section, string key)
		{
			string current = null;
			foreach (string raw in File.ReadAllLines(m_path))
			{
				string line = raw.Trim();
				if (line.StartsWith("[") && line.EndsWith("]"))
					current = line.Substring(1, line.Length - 2).Trim();
				else if (current != null && string.Compare(current, section, StringComparison.OrdinalIgnoreCase) == 0)
				{
					int equal = line.IndexOf('=');
					if (equal > 0 && string.Compare(line.Substring(0, equal).Trim(), key, StringComparison.OrdinalIgnoreCase) == 0)
						return line.Substring(equal + 1).Trim();
				}
			}
			return string.Empty;
		}
	}
}

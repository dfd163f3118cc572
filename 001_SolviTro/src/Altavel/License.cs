namespace Altavel
{
	using System;
	using System.IO;
	using System.Security.Cryptography;
	using System.Text;
	using System.Windows.Forms;
	using System.Xml;

	/// <summary>
	/// The licence of the unlimited edition: the file Altavel.lic beside the program holds the
	/// licensee's email and its RSA signature (SHA-256), checked against the public key below.
	/// Construction throws unless the signature is valid.
	/// </summary>
	public class License
	{
		private const string Modulus = "lszBIkMH0uNtYjFO3eg/ZvYf8FXT1H3W5DSF8UTByOP0eOE5NMOEWYhr68XZxdlhwT50rrXEfgxDE8xmgq/a+5kkHLubxpnZ6SFYcQxIb3XZqMbEX45rVjwCq5dRuam+fxnYUz7sBfijwGjr1x+Eyf8fu5YxglR0tLEy/baPaSiDl38kKRHkfdSSglMYrPkt8TmBNYeRXnEuXgAZnWIY/CdBJNAYUmUzXUFmHOWj216F8dNbjYcxEsh1JBTVhzro+nOODV6warA6M9j4pTyugv1qSHZcODVnoatKcPhVUNqJYRHmnVUFyXql61n06x22NYs5pKesecf0lw0xxY34Nw==";
		private const string Exponent = "AQAB";

		public License()
		{
			XmlDocument doc = new XmlDocument();
			doc.Load(Path.Combine(Application.StartupPath, "Altavel.lic"));
			string email = doc.SelectSingleNode("/license/email").InnerText;
			byte[] signature = Convert.FromBase64String(doc.SelectSingleNode("/license/signature").InnerText);

			using (RSACryptoServiceProvider rsa = new RSACryptoServiceProvider())
			{
				RSAParameters key = new RSAParameters();
				key.Modulus = Convert.FromBase64String(Modulus);
				key.Exponent = Convert.FromBase64String(Exponent);
				rsa.ImportParameters(key);
				if (!rsa.VerifyData(Encoding.UTF8.GetBytes(email), "SHA256", signature))
					throw new InvalidDataException("The licence file's signature is not valid.");
			}
		}
	}
}

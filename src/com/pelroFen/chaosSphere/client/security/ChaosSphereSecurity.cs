using System.Xml.Serialization;
using System.Text;
using System.Security.Cryptography;
using System.IO;

namespace com.pelroFen.chaosSphere.client.security
{
	/// <summary>
	/// Encrypts data for the server with a fixed RSA public key embedded below. Only encryption is
	/// possible, because no private key is held.
	/// </summary>
	public class ChaosSphereSecurity
	{
		//Import PHP's public key's Modulus and Exponent in base 64 format, 
		//which have been serialize as Xml in PHP(generated from OpenSSL as Pem format).
		private const string rsaPubKeyString = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>" +
				"<RSAParameters>" +
				"<Modulus>l6UcGb3MdtMKGSdootBiz9Z+sgYGLPvX3VCCoplfThpbSoszvK35St0bMBlSfg2D7B5RLpk+NB1eQnXuH5N21/8"+
				"iLn4D3zehtX7zNS8+lgHgstVLnOT2pgeyBIgwptm0xKwg0PvgfoNnfLVXLkNLJj5dnGBBkcDVsW3M5p9lyr0=</Modulus>" +
				"<Exponent>AQAB</Exponent>" +
				"</RSAParameters>";
		private static System.Security.Cryptography.RSAParameters rsaPublicKey;
		
		private static System.Security.Cryptography.RSACryptoServiceProvider rsaCrypto = null; 
		private static bool initializedRsa = false;
		
		public ChaosSphereSecurity()
		{
		}
		
		//Import public RSA parameters and create RSAProvider
		private static void initializeRsa()
		{
			// Runs once per process. The check is not locked, so concurrent first calls could each
			// build a provider.
			if (initializedRsa == false)
			{
				StringReader stringReader = new StringReader(rsaPubKeyString);
			
				//serialize saved xml to rsaPublicKey:
				XmlSerializer xmlSerializer = new XmlSerializer(typeof(System.Security.Cryptography.RSAParameters));
				// The element names must match RSAParameters fields, Modulus and Exponent, for
				// XmlSerializer to fill them.
				rsaPublicKey = (System.Security.Cryptography.RSAParameters) xmlSerializer.Deserialize(stringReader);
				
				//import public rsa key and create RSAProvider
				rsaCrypto = new System.Security.Cryptography.RSACryptoServiceProvider();
				rsaCrypto.ImportParameters(rsaPublicKey);
				
				initializedRsa = true;
			}
		}
		
		//Encrypt the clearText using the RSA public key
		public static byte[] encryptRsa(string clearText)
		{
			initializeRsa();
			byte[] clearTextBytes = System.Text.Encoding.UTF8.GetBytes(clearText);
			
			// false selects PKCS#1 v1.5 padding. The UTF-8 bytes must be at most the key size in
			// bytes minus 11, or Encrypt throws. For example, a 1024-bit key allows up to 117
			// bytes.
			return rsaCrypto.Encrypt(clearTextBytes, false);
		}
	}
}

using System;
using System.IO;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Operators;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Pkcs;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.X509;

namespace Radius.Service
{
	/// <summary>
	/// Самоподписанный сертификат службы.
	/// </summary>
	public static class Certificate
	{
		/// <summary>
		/// Создаёт самоподписанный сертификат RSA с закрытым ключом.
		/// </summary>
		/// <param name="x500">имя субъекта и издателя, например "CN=name"</param>
		/// <param name="from">начало срока действия</param>
		/// <param name="to">конец срока действия</param>
		/// <param name="password">пароль контейнера</param>
		/// <returns>сертификат с ключом в формате PKCS#12 (PFX)</returns>
		public static byte[] CreateSelfSignCertificatePfx(string x500, DateTime from, DateTime to, string password)
		{
			SecureRandom random = new SecureRandom();
			RsaKeyPairGenerator keyGenerator = new RsaKeyPairGenerator();
			keyGenerator.Init(new KeyGenerationParameters(random, 2048));
			AsymmetricCipherKeyPair keys = keyGenerator.GenerateKeyPair();

			X509Name name = new X509Name(x500);
			X509V3CertificateGenerator generator = new X509V3CertificateGenerator();
			generator.SetSerialNumber(BigInteger.ProbablePrime(120, random));
			generator.SetIssuerDN(name);
			generator.SetSubjectDN(name);
			generator.SetNotBefore(from);
			generator.SetNotAfter(to);
			generator.SetPublicKey(keys.Public);
			X509Certificate certificate = generator.Generate(new Asn1SignatureFactory("SHA256WITHRSA", keys.Private, random));

			Pkcs12Store store = new Pkcs12StoreBuilder().Build();
			store.SetKeyEntry(name.ToString(), new AsymmetricKeyEntry(keys.Private), new X509CertificateEntry[] { new X509CertificateEntry(certificate) });
			using (MemoryStream pfx = new MemoryStream())
			{
				store.Save(pfx, password.ToCharArray(), random);
				return pfx.ToArray();
			}
		}
	}
}

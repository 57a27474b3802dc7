#!/bin/bash
# Signs sample files for a test or a run with test certificates made here; no key or certificate
# is kept in the project.
#
# Usage: sign-samples.sh KEYDIR COMPANY FILE...
#   KEYDIR   a scratch folder for the run's keys: root.pem, a test root CA made on first use, and
#            one signing certificate per company under it (signer-<company>.pem/.key, and .pfx
#            with the password "test").
#   COMPANY  the signer's organisation (subject O=), e.g. "Northwind Devices Inc.".
#   FILE     .xml files get an enveloped XML-DSig signature (RSA-SHA256, the certificate in
#            KeyInfo); any other file is taken as a PE (.exe, .dll) and Authenticode-signed with
#            osslsigncode. Files are signed in place.
# Prints the root's path. Trust it for the run only:
#   export IXVEVO_TRUSTED_ROOTS=$(sign-samples.sh KEYDIR "Northwind Devices Inc." sp12345.exe)
set -e
[ $# -ge 2 ] || { sed -n '5,14p' "$0" >&2; exit 2; }
keys=$1 company=$2
shift 2
mkdir -p "$keys"

if [ ! -f "$keys/root.pem" ]; then
  openssl req -x509 -newkey rsa:2048 -nodes -days 30 -subj "/CN=IXVEVO Test Root" \
    -addext "basicConstraints=critical,CA:TRUE" -addext "keyUsage=critical,keyCertSign,cRLSign" \
    -keyout "$keys/root.key" -out "$keys/root.pem" 2>/dev/null
fi

signer=$keys/signer-$(printf %s "$company" | tr -c 'A-Za-z0-9' '_')
if [ ! -f "$signer.pfx" ]; then
  openssl req -newkey rsa:2048 -nodes -subj "/CN=IXVEVO Test Signer/O=$company" \
    -keyout "$signer.key" -out "$signer.csr" 2>/dev/null
  printf 'basicConstraints=CA:FALSE\nkeyUsage=critical,digitalSignature\nextendedKeyUsage=codeSigning\n' > "$signer.ext"
  openssl x509 -req -in "$signer.csr" -CA "$keys/root.pem" -CAkey "$keys/root.key" -CAcreateserial \
    -days 30 -extfile "$signer.ext" -out "$signer.pem" 2>/dev/null
  # Mono reads only the older PKCS#12 encryption.
  openssl pkcs12 -export -in "$signer.pem" -inkey "$signer.key" -out "$signer.pfx" -passout pass:test \
    -certpbe PBE-SHA1-3DES -keypbe PBE-SHA1-3DES -macalg sha1
fi

signxml=$keys/signxml.exe
for f in "$@"; do
  case "$f" in
  *.xml|*.XML)
    if [ ! -f "$signxml" ]; then
      cat > "$keys/signxml.cs" <<'EOF'
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;
using System.Xml;

// signxml.exe PFX PASSWORD FILE: adds an enveloped signature over the whole document.
class SignXml
{
    static void Main(string[] args)
    {
        X509Certificate2 certificate = new X509Certificate2(args[0], args[1]);
        XmlDocument xml = new XmlDocument { PreserveWhitespace = true };
        xml.Load(args[2]);
        SignedXml signedXml = new SignedXml(xml) { SigningKey = certificate.PrivateKey };
        signedXml.SignedInfo.SignatureMethod = "http://www.w3.org/2001/04/xmldsig-more#rsa-sha256";
        Reference reference = new Reference(string.Empty) { DigestMethod = "http://www.w3.org/2001/04/xmlenc#sha256" };
        reference.AddTransform(new XmlDsigEnvelopedSignatureTransform());
        signedXml.AddReference(reference);
        signedXml.KeyInfo.AddClause(new KeyInfoX509Data(certificate));
        signedXml.ComputeSignature();
        xml.DocumentElement.AppendChild(xml.ImportNode(signedXml.GetXml(), true));
        xml.Save(args[2]);
    }
}
EOF
      mcs -nologo -r:System.Security -out:"$signxml" "$keys/signxml.cs"
    fi
    mono "$signxml" "$signer.pfx" test "$f"
    ;;
  *)
    osslsigncode sign -certs "$signer.pem" -key "$signer.key" -h sha256 -in "$f" -out "$f.signed" >/dev/null
    mv -f "$f.signed" "$f"
    ;;
  esac
done
echo "$keys/root.pem"

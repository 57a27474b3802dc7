#!/bin/bash
# Stand-in for the vendor's download server: lays this folder's sample catalog and SoftPaq CVA
# files out in a scratch server folder and publishes the catalog there as the kit reads it: the
# signed archive IXVEVOClientDriverPackCatalog.cab (a signed PE carrying a cabinet that holds
# IXVEVOClientDriverPackCatalog.xml) and IXVEVOClientDriverPackCatalogUpdate.xml with the
# archive's SHA-256. SoftPaq .exe files already in SERVERDIR/softpaq get their SHA-256 written
# into the catalog first.
#
# Usage: make-catalog.sh SERVERDIR KEYDIR
#   KEYDIR is handed to stubs/native/sign-samples.sh (test certificates made for the run).
# Prints the archive's path: the value for the DriverPackCatalogLocation setting. Trust the
# run's root as sign-samples.sh says (IXVEVO_TRUSTED_ROOTS=KEYDIR/root.pem).
set -e
[ $# -eq 2 ] || { sed -n '2,14p' "$0" >&2; exit 2; }
here=$(cd "$(dirname "$0")" && pwd)
server=$(mkdir -p "$1" && cd "$1" && pwd)
keys=$2
name=IXVEVOClientDriverPackCatalog

mkdir -p "$server/softpaq"
[ "$server" = "$here" ] || cp -n "$here"/softpaq/* "$server/softpaq/"
work=$(mktemp -d)
trap 'rm -rf "$work"' EXIT
cp "$here/$name.xml" "$work/$name.xml"
for exe in "$server"/softpaq/*.exe; do
  [ -e "$exe" ] || continue
  sp=$(basename "$exe")
  sum=$(sha256sum "$exe" | cut -d' ' -f1)
  sed -i "/<Url>softpaq\/$sp<\/Url>/,/<\/Softpaq>/ s|<SHA256>[^<]*</SHA256>|<SHA256>$sum</SHA256>|" "$work/$name.xml"
done

echo 'class Catalog { static void Main() { } }' > "$work/stub.cs"
mcs -nologo -out:"$work/stub.exe" "$work/stub.cs"
(cd "$work" && gcab -c "$name.cabinet" "$name.xml")
cat "$work/stub.exe" "$work/$name.cabinet" > "$work/$name.cab"
"$here/../native/sign-samples.sh" "$keys" "Northwind Devices Inc." "$work/$name.cab" > /dev/null
cp "$work/$name.cab" "$server/$name.cab"
sum=$(sha256sum "$server/$name.cab" | cut -d' ' -f1)
printf '<?xml version="1.0" encoding="utf-8"?>\n<NewDataSet>\n  <ProductCatalog>\n    <CatalogSha256>%s</CatalogSha256>\n  </ProductCatalog>\n</NewDataSet>\n' "$sum" > "$server/${name}Update.xml"
echo "$server/$name.cab"

#!/bin/bash
# Stand-in for the vendor's SoftPaqs: makes a sample SoftPaq for each CVA file of this folder's
# softpaq/ (a small signed program with a cabinet appended), in SERVERDIR/softpaq, then publishes
# the catalog there with their SHA-256 (make-catalog.sh). By the CVA's category:
#   driver pack   the CVA at the root and two drivers below <id>/<INF path>/
#   driver        its driver (<INF path>/<id>.inf) and its installer
#   other         the program its silent install runs, and a readme
# Usage: make-softpaqs.sh SERVERDIR KEYDIR
#   KEYDIR holds the run's test certificates (sign-samples.sh). Prints the catalog archive's path
#   (the DriverPackCatalogLocation setting). Trust the run's root for the run:
#   export IXVEVO_TRUSTED_ROOTS=KEYDIR/root.pem
set -e
[ $# -eq 2 ] || { sed -n '2,12p' "$0" >&2; exit 2; }
here=$(cd "$(dirname "$0")" && pwd)
server=$(mkdir -p "$1/softpaq" && cd "$1" && pwd)
keys=$2
work=$(mktemp -d)
trap 'rm -rf "$work"' EXIT

echo 'class SoftPaq { static void Main() { } }' > "$work/stub.cs"
mcs -nologo -out:"$work/stub.exe" "$work/stub.cs"

value() { grep -i -m1 "^$2=" "$1" | cut -d= -f2- | tr -d '\r'; }

inf() { # inf FILE TITLE CATEGORY VERSION DEVICE
  mkdir -p "$(dirname "$1")"
  printf '[Version]\r\nSignature="$WINDOWS NT$"\r\nClass=%s\r\nProvider=%%Mfg%%\r\nDriverVer=11/30/2026,%s\r\n\r\n[Manufacturer]\r\n%%Mfg%%=Models,NTamd64\r\n\r\n[Models.NTamd64]\r\n%%Device%%=Install,PCI\\VEN_8086&DEV_%s\r\n\r\n[Install]\r\n\r\n[Strings]\r\nMfg="IXVEVO"\r\nDevice="%s"\r\n' \
    "${3##* }" "$4" "$5" "$2" > "$1"
}

for cva in "$here"/softpaq/*.cva; do
  id=$(basename "$cva" .cva)
  title=$(value "$cva" US) category=$(value "$cva" Category) version=$(value "$cva" Version)
  infpath=$(grep -i -m1 '_INFPath=' "$cva" | cut -d= -f2- | tr -d '\r' | tr '\\' /)
  program=$(value "$cva" SilentInstall) program=${program%% *}
  files=$work/$id
  mkdir -p "$files"
  case "$category" in
  *"Driver Pack"*)
    cp "$cva" "$files/$id.cva"
    inf "$files/$id/$infpath/net.inf" "$title Network" "Driver - Net" "$version" "${id: -4}"
    inf "$files/$id/$infpath/audio.inf" "$title Audio" "Driver - Media" "$version" "A${id: -3}"
    ;;
  Driver*)
    inf "$files/$infpath/$id.inf" "$title" "$category" "$version" "${id: -4}"
    echo "$title installer" > "$files/$program"
    ;;
  *)
    echo "$title" > "$files/$program"
    echo "$title $version" > "$files/readme.txt"
    ;;
  esac
  (cd "$files" && gcab -c "$work/$id.cab" $(find . -type f | sed 's|^\./||'))
  cat "$work/stub.exe" "$work/$id.cab" > "$server/softpaq/$id.exe"
done

"$here/../native/sign-samples.sh" "$keys" "Northwind Devices Inc." "$server"/softpaq/*.exe > /dev/null
"$here/make-catalog.sh" "$server" "$keys"

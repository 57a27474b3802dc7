#!/bin/bash
# Sample input for the older console's kit (006), made for a test or a run; nothing signed is kept
# in the project.
#   INSTALLDIR/templates/WELTETRATaskSequenceTemplates.xml  the task-sequence template, signed
#       (INSTALLDIR is the install folder that the registry names);
#   OUTDIR/sp90001.exe  a driver-pack SoftPaq, signed: like a real one it unpacks itself when run
#       with "/s /e /f DIR" (here: the cabinet it carries, sp90001.cva and a driver, through
#       cabextract).
# Usage: make-samples.sh INSTALLDIR OUTDIR KEYDIR [COMPANY]
#   KEYDIR and COMPANY (default "Northwind Devices Inc.") go to stubs/native/sign-samples.sh;
#   COMPANY "-" leaves both files unsigned. Prints the root to trust (IXVEVO_TRUSTED_ROOTS).
set -e
[ $# -ge 3 ] || { sed -n '2,11p' "$0" >&2; exit 2; }
here=$(cd "$(dirname "$0")" && pwd)
install=$1 out=$2 keys=$3 company=${4:-Northwind Devices Inc.}
mkdir -p "$install/templates" "$out"
work=$(mktemp -d)
trap 'rm -rf "$work"' EXIT

cp "$here/../Templates/WELTETRATaskSequenceTemplates.xml" "$install/templates/"

mkdir -p "$work/files/x64"
cat > "$work/files/sp90001.cva" <<'EOF'
[General]
Category=Manageability - Driver Pack
Version=1.00
Revision=A
Pass=1

[Software Title]
US=IXVEVO Client Sample Driver Pack

[US.Software Description]
Sample driver pack for the kit's tests and runs.
EOF
cat > "$work/files/x64/sample.inf" <<'EOF'
[Version]
Signature="$WINDOWS NT$"
Class=System
Provider=%Vendor%
DriverVer=01/01/2024,1.0.0.0

[Strings]
Vendor="IXVEVO"
EOF
"$here/../../stubs/native/make-softpaq.sh" "$work/files" "$out/sp90001.exe"

[ "$company" = "-" ] && exit 0
"$here/../../stubs/native/sign-samples.sh" "$keys" "$company" \
  "$install/templates/WELTETRATaskSequenceTemplates.xml" "$out/sp90001.exe"

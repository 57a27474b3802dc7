#!/bin/bash
# Sample input for adding WinPE drivers to boot images (006's HPClientImportWinPEDriverPackDialog),
# made for a test or a run; nothing signed or binary is kept in the project.
#   TOOLSDIR/Servicing/dism.exe, TOOLSDIR/imagex.exe  the image-tool stand-ins (stubs/ImageTools,
#       built to bin/WAIK/Tools), signed in place as "Microsoft Corporation", the signer the kit
#       requires of them;
#   OUTDIR/sp90002.exe  a WinPE driver-pack SoftPaq, signed as "Northwind Devices Inc.": run with
#       "/s /e /f DIR" it unpacks the cabinet it carries (sp90002.cva and a network driver under
#       sp90002/x86_winpe3/ and sp90002/x64_winpe3/) through cabextract;
#   each WIM  a small boot image (wimlib-imagex capture of a WinPE-like folder).
# Usage: make-samples.sh OUTDIR KEYDIR TOOLSDIR [WIM...]
#   KEYDIR goes to stubs/native/sign-samples.sh. Prints the root to trust (IXVEVO_TRUSTED_ROOTS).
set -e
[ $# -ge 3 ] || { sed -n '2,12p' "$0" >&2; exit 2; }
here=$(cd "$(dirname "$0")" && pwd)
out=$1 keys=$2 tools=$3
shift 3
mkdir -p "$out"
work=$(mktemp -d)
trap 'rm -rf "$work"' EXIT

for wim in "$@"; do
  rm -rf "$work/pe" && mkdir -p "$work/pe/Windows/System32" "$(dirname "$wim")"
  printf '[LaunchApps]\r\n%%SYSTEMROOT%%\\System32\\wpeinit.exe\r\n' > "$work/pe/Windows/System32/winpeshl.ini"
  rm -f "$wim"
  wimlib-imagex capture "$work/pe" "$wim" "Microsoft Windows PE" > /dev/null
done

mkdir -p "$work/files"
cat > "$work/files/sp90002.cva" <<'EOF'
[General]
Category=Manageability - Driver Pack
Version=1.10
Revision=A
Pass=1

[Software Title]
US=IXVEVO Client WinPE 3.0 Driver Pack

[US.Software Description]
Network drivers for WinPE 3.0 boot images.
EOF
for arch in x86 x64; do
  mkdir -p "$work/files/sp90002/${arch}_winpe3/network"
  printf '[Version]\r\nSignature="$WINDOWS NT$"\r\nClass=Net\r\nProvider=%%Mfg%%\r\nDriverVer=01/01/2024,1.10.0.0\r\nCatalogFile=winpenet.cat\r\n\r\n[Strings]\r\nMfg="IXVEVO"\r\n' \
    > "$work/files/sp90002/${arch}_winpe3/network/winpenet.inf"
  echo "winpenet $arch driver" > "$work/files/sp90002/${arch}_winpe3/network/winpenet.sys"
done
"$here/../native/make-softpaq.sh" "$work/files" "$out/sp90002.exe"

"$here/../native/sign-samples.sh" "$keys" "Microsoft Corporation" "$tools/Servicing/dism.exe" "$tools/imagex.exe" > /dev/null
"$here/../native/sign-samples.sh" "$keys" "Northwind Devices Inc." "$out/sp90002.exe"

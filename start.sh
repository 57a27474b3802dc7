#!/bin/bash
# Starts a hosted class of the kit the way the site-management console does (stubs/ConsoleHost),
# against the in-memory site of stubs/ConsoleHost/site.xml. Everything the run writes goes below
# ./scratch/. Build first with ./build.sh --no-test.
# Usage: ./start.sh <full name of a hosted class> [form data | Property=Value ...]
cd "$(dirname "$0")"
ROOT=$PWD
export KIT_SCRATCH=$ROOT/scratch
export MONO_IOMAP=all
export PATH=$ROOT/bin:$PATH  # the programs the kit runs by name (mofcomp.exe, stubs/mofcomp)
export MONO_REGISTRY_PATH=$KIT_SCRATCH/registry
export HOME=$KIT_SCRATCH/home
export TEMP=$KIT_SCRATCH/tmp TMP=$KIT_SCRATCH/tmp
mkdir -p "$MONO_REGISTRY_PATH" "$HOME" "$TEMP" "$KIT_SCRATCH/share/SITESRV"
# The kit builds the site's shares as \\SITESRV\SMS_ABC\...; under MONO_IOMAP that is /SITESRV/SMS_ABC/...:
# a link there keeps the share's files below the scratch folder.
[ -L /SITESRV ] || [ -e /SITESRV ] || ln -s "$KIT_SCRATCH/share/SITESRV" /SITESRV 2>/dev/null
[ "$(readlink /SITESRV)" = "$KIT_SCRATCH/share/SITESRV" ] || {
  echo "start.sh: /SITESRV must be a link to $KIT_SCRATCH/share/SITESRV: remove the /SITESRV that is there, or run as root." >&2
  exit 1
}
# Sample input for the jobs, made below the scratch folder after each build (nothing signed is kept
# in the project): the download server's signed SoftPaqs and catalog, the signed task-sequence
# template in the install folder, a driver-pack and a WinPE driver-pack SoftPaq, the signed image
# tools and the site's boot images. The run trusts the test root made for it: in the current user's
# Root store below this run's HOME, and for the WinVerifyTrust stand-in (stubs/native/wintrust.c).
keys=$KIT_SCRATCH/keys
if [ ! -e "$KIT_SCRATCH/samples/.made" ] || [ "$ROOT/bin/ConsoleHost.exe" -nt "$KIT_SCRATCH/samples/.made" ]; then
  boot=$KIT_SCRATCH/share/SITESRV/SMS_ABC/OSD/boot
  "$ROOT/stubs/DownloadServer/make-softpaqs.sh" "$KIT_SCRATCH/server" "$keys" > /dev/null
  "$ROOT/006_IXVEVOClientSccmIntegrationKit/Samples/make-samples.sh" "$ROOT/bin" "$KIT_SCRATCH/samples" "$keys" > /dev/null
  "$ROOT/stubs/ImageTools/make-samples.sh" "$KIT_SCRATCH/samples" "$keys" "$ROOT/bin/WAIK/Tools" \
    "$boot/i386/boot.ABC00004.wim" "$boot/x64/boot.ABC00005.wim" > /dev/null
  touch "$KIT_SCRATCH/samples/.made"
fi
openssl x509 -in "$keys/root.pem" -outform der -out "$keys/root.cer"
certmgr -add -c Trust "$keys/root.cer" > /dev/null
export IXVEVO_TRUSTED_ROOTS=$keys/root.pem
cd "$KIT_SCRATCH"
if [ -z "$DISPLAY" ]; then
  exec xvfb-run -a mono "$ROOT/bin/ConsoleHost.exe" "$@"
fi
exec mono "$ROOT/bin/ConsoleHost.exe" "$@"

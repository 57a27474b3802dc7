#!/bin/bash
# Installs what the kit needs on a Debian machine, builds every part and runs the tests.
# Usage: ./build.sh [--no-test]
set -e
cd "$(dirname "$0")"
ROOT=$PWD
need=""
for p in mono-complete xvfb xauth gcab cabextract osslsigncode openssl wimtools gcc; do
  dpkg -s $p >/dev/null 2>&1 || need="$need $p"
done
if [ -n "$need" ]; then
  apt-get update -qq
  DEBIAN_FRONTEND=noninteractive apt-get install -y -qq $need >/dev/null
fi
# Native replacements for Windows DLL functions (stubs/native/*.c -> bin/lib*.so)
mkdir -p bin
for c in stubs/native/*.c; do
  [ -e "$c" ] || continue
  gcc -shared -fPIC -O2 -o bin/lib$(basename ${c%.c}).so $c
done
dotnet build IXVEVO.sln -nologo -v q -clp:ErrorsOnly
[ "$1" = "--no-test" ] && exit 0
export MONO_IOMAP=all
export TEMP=${TEMP:-$(mktemp -d)}
export TMP=${TMP:-$TEMP}
RUNNER=$(ls -d ~/.nuget/packages/xunit.runner.console/2.9.3/tools/net472)/xunit.console.exe
# The tests trust their test roots in the current user's certificate store and write the kit's
# registry settings: both below this run's own HOME.
export HOME=$(mktemp -d)
export MONO_REGISTRY_PATH=$HOME/registry
set +e
xvfb-run -a mono "$RUNNER" bin/IXVEVO.Tests.dll -noshadow -parallel none > bin/test-output.txt 2>&1
rc=$?
cat bin/test-output.txt
line=$(grep -E 'Total: [0-9]+' bin/test-output.txt | tail -1)
num() { echo "$line" | grep -oE "$1: [0-9]+" | grep -oE '[0-9]+' || echo 0; }
t=$(num Total); f=$(num Failed); e=$(num Errors); s=$(num Skipped)
[ -z "$line" ] && e=1
echo "$((t-f-s)) passed, $((f+e)) failed"
exit $rc

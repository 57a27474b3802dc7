#!/bin/bash
# Starts a hosted class of the kit the way the site-management console does (stubs/ConsoleHost),
# against the in-memory site of stubs/ConsoleHost/site.xml. Everything the run writes goes below
# ./scratch/. Build first with ./build.sh --no-test.
# Usage: ./start.sh <full name of a hosted class> [form data | Property=Value ...]
cd "$(dirname "$0")"
ROOT=$PWD
export KIT_SCRATCH=$ROOT/scratch
export MONO_IOMAP=all
export MONO_REGISTRY_PATH=$KIT_SCRATCH/registry
export HOME=$KIT_SCRATCH/home
export TEMP=$KIT_SCRATCH/tmp TMP=$KIT_SCRATCH/tmp
mkdir -p "$MONO_REGISTRY_PATH" "$HOME" "$TEMP"
cd "$KIT_SCRATCH"
if [ -z "$DISPLAY" ]; then
  exec xvfb-run -a mono "$ROOT/bin/ConsoleHost.exe" "$@"
fi
exec mono "$ROOT/bin/ConsoleHost.exe" "$@"

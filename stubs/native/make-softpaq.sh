#!/bin/bash
# Stand-in for a SoftPaq's self-extracting program, for sample SoftPaqs made at test or run time:
# writes OUT, a small program with a cabinet of the files below FILESDIR appended; run with
# "/s /e /f DIR" it unpacks them into DIR through cabextract. OUT is unsigned (sign-samples.sh).
# Usage: make-softpaq.sh FILESDIR OUT
set -e
[ $# -eq 2 ] || { sed -n '2,5p' "$0" >&2; exit 2; }
work=$(mktemp -d)
trap 'rm -rf "$work"' EXIT
cat > "$work/softpaq.cs" <<'EOF'
using System;
using System.Diagnostics;

// "/s /e /f DIR": unpacks the cabinet this file carries into DIR.
class SoftPaq
{
    static int Main(string[] args)
    {
        int f = Array.IndexOf(args, "/f");
        if (f < 0 || f + 1 >= args.Length) return 1;
        Process p = Process.Start(new ProcessStartInfo("cabextract",
            "-q -d \"" + args[f + 1] + "\" \"" + typeof(SoftPaq).Assembly.Location + "\"") { UseShellExecute = false });
        p.WaitForExit();
        return p.ExitCode;
    }
}
EOF
mcs -nologo -out:"$work/softpaq.exe" "$work/softpaq.cs"
(cd "$1" && gcab -c "$work/files.cab" $(find . -type f | sed 's|^\./||'))
cat "$work/softpaq.exe" "$work/files.cab" > "$2"

#!/bin/sh
# Stand-in for the native scan engine SMRDll.dll: builds libSmrEngine.so from smr_standin.c.
# The interface and class ids are read from the wrapper (Diag/Framework/Win/SMR/sm_base.cs), so the
# stand-in answers the ids the wrapper asks for.
# Usage: build.sh [output-dir]   (default: this folder)
set -e
here=$(cd "$(dirname "$0")" && pwd)
out=${1:-$here}
mkdir -p "$out"
base="$here/../../Diag/Framework/Win/SMR/sm_base.cs"
awk '
  /static class IID/   { sect = "IID" }
  /static class OBJID/ { sect = "OBJID" }
  sect != "" && /public static Guid/ {
    name = $4; match($0, /"[0-9a-fA-F-]+"/); g = substr($0, RSTART + 1, RLENGTH - 2)
    printf "#define %s_%s \"%s\"\n", sect, name, tolower(g)
  }
  sect != "" && /^\t}/ { sect = "" }
' "$base" > "$out/smr_guids.h"
gcc -shared -fPIC -O2 -Wall -o "$out/libSmrEngine.so" -I"$out" "$here/smr_standin.c" -lpthread
echo "$out/libSmrEngine.so"

#!/bin/sh
# Builds IpcClient.jar (the Java client that IpcServerJava starts) with the machine's JDK.
# usage: IpcClient/build.sh [output dir]   (default: this folder; copy the jar beside Alvovio.exe)
set -e
here=$(cd "$(dirname "$0")" && pwd)
out=${1:-$here}
mkdir -p "$out"
classes=$(mktemp -d)
javac -d "$classes" --release 8 "$here"/src/com/Alvovio/DalreLin/IpcClient/*.java 2>/dev/null || javac -d "$classes" "$here"/src/com/Alvovio/DalreLin/IpcClient/*.java
jar cf "$out/IpcClient.jar" -C "$classes" .
rm -rf "$classes"
echo "$out/IpcClient.jar"

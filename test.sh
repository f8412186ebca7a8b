#!/usr/bin/env bash
# Builds the library and the test program, then runs the tests under Mono.
# Installs Mono from Debian's packages when `mono` is missing.
set -eu
cd "$(dirname "$0")"

if ! command -v mono >/dev/null 2>&1; then
	apt-get update
	DEBIAN_FRONTEND=noninteractive apt-get install -y mono-complete
fi

dotnet build tests/QuataTro.Util.Tests.csproj -c Release -nologo -v q
dotnet build examples/TreeFileExample.csproj -c Release -nologo -v q

# Stand-ins (README, "Stand-ins"), built beside the test program.
if ! command -v gcc >/dev/null 2>&1; then
	apt-get update
	DEBIAN_FRONTEND=noninteractive apt-get install -y gcc
fi
gcc -shared -fPIC -O2 -o tests/bin/Release/net48/libkernel32.so stubs/kernel32.c
mcs -nologo -out:tests/bin/Release/net48/LorriliaService32.exe stubs/LorriliaService32.cs

cd tests/bin/Release/net48
# A fresh home per run keeps the tests off the user's HKCU (~/.mono/registry) and app-data
# folders; MONO_REGISTRY_PATH moves HKLM.
tmp=$(mktemp -d)
trap 'rm -rf "$tmp"' EXIT
export HOME="$tmp" MONO_REGISTRY_PATH="$tmp/registry"
unset XDG_CONFIG_HOME XDG_DATA_HOME
# The jobs share process-wide state (static fields, the registry, environment variables).
mono QuataTro.Util.Tests.exe -parallelMode none "$@"

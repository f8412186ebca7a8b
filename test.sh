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

cd tests/bin/Release/net48
# The jobs share process-wide state (static fields, the registry, environment variables).
mono QuataTro.Util.Tests.exe -parallelMode none "$@"

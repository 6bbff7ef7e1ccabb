#!/usr/bin/env bash
# Compila, abre el servidor sustituto en un puerto local libre, corre el ejemplo con el usuario y la
# empresa dados y cierra el servidor. Uso: bash example/run.sh <usuario> <empresa>
set -eu
cd "$(dirname "$0")/.."
dotnet build KNmPropaBD.slnx -v q -nologo > /dev/null
port=$(python3 -c 'import socket; s = socket.socket(); s.bind(("127.0.0.1", 0)); print(s.getsockname()[1])')
coproc SERVIDOR { mono stubs/KNmPropaWCF/bin/Debug/net48/KNmPropaWCF.exe "$port"; }
exec 3<&"${SERVIDOR[0]}"
read -r listo <&3
echo "$listo"
rc=0
dotnet example/bin/Debug/net10.0/KNmPropaEjemplo.dll localhost "$port" "$1" "$2" || rc=$?
exec {SERVIDOR[1]}>&-
echo "-- llamadas que recibió el servidor --"
cat <&3
exit $rc

#!/usr/bin/env bash
# Starts the stand-ins for the host programs that are not here, in Mono's file registry at $MONO_REGISTRY_PATH:
# the eTax@SH filing client (HKLM\SOFTWARE\eTax@SH, Path: the folder stubs/etax holding its declaration files).
set -euo pipefail
here=$(cd "$(dirname "$0")" && pwd)
: "${MONO_REGISTRY_PATH:?point MONO_REGISTRY_PATH at the folder of Mono's machine registry}"
reg() { # key under HKLM\SOFTWARE (lower case, as Mono keeps it), value name, value
  mkdir -p "$MONO_REGISTRY_PATH/LocalMachine/software/$1"
  printf '<values>\n<value name="%s" type="string">%s</value>\n</values>\n' "$2" "$3" > "$MONO_REGISTRY_PATH/LocalMachine/software/$1/values.xml"
}
reg 'etax@sh' Path "$here/etax/"
echo "eTax@SH stand-in: $here/etax/"

#!/usr/bin/env bash
# Starts the stand-ins for the host programs that are not here, with their entries in Mono's file registry at $MONO_REGISTRY_PATH:
# - the eTax@SH filing client: HKLM\SOFTWARE\eTax@SH, Path, its folder stubs/etax holding the declaration files;
# - the ZRRS tax client: HKLM\SOFTWARE\csstax, Library, a file in its folder stubs/zrrs, which holds UserInfos.xml and
#   mission.mdb (made from mission.sql), and its running process winform (a copy of sleep).
set -euo pipefail
here=$(cd "$(dirname "$0")" && pwd)
: "${MONO_REGISTRY_PATH:?point MONO_REGISTRY_PATH at the folder of the Mono machine registry}"
reg() { # key under HKLM\SOFTWARE (lower case, as Mono keeps it), value name, value
  mkdir -p "$MONO_REGISTRY_PATH/LocalMachine/software/$1"
  printf '<values>\n<value name="%s" type="string">%s</value>\n</values>\n' "$2" "$3" > "$MONO_REGISTRY_PATH/LocalMachine/software/$1/values.xml"
}
reg 'etax@sh' Path "$here/etax/"
reg csstax Library "$here/zrrs/winform"
rm -f "$here/zrrs/mission.mdb" "$here/zrrs/winform"
sed "s#@ETAX@#$here/etax/#" "$here/zrrs/mission.sql" | sqlite3 "$here/zrrs/mission.mdb"
cp "$(command -v sleep)" "$here/zrrs/winform"
"$here/zrrs/winform" 3600 >/dev/null 2>&1 &
echo "eTax@SH stand-in: $here/etax/"
echo "ZRRS stand-in: $here/zrrs/, process winform $! (stop it with: kill $!)"

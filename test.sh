#!/bin/bash
# Builds the program, then runs it as its caller does: arguments in, standard output and exit code read.
cd "$(dirname "$0")" && dotnet build -nologo -v q || exit 1
passed=0 failed=0
# check OUTPUT CODE ARGUMENTS...: standard input passes through to the program.
check() {
    local want=$1 code=$2 out rc
    shift 2
    out=$(mono bin/Debug/net48/Program.exe "$@" 2>/dev/null); rc=$?
    if [ "$out" = "$want" ] && [ $rc = $code ]; then passed=$((passed + 1))
    else failed=$((failed + 1)); echo "FAIL: USERCONSENT=$USERCONSENT Program.exe $* printed '$out', exit $rc; want '$want', exit $code"; fi
}
check Available 0 available
USERCONSENT=NotConfiguredForUser check NotConfiguredForUser 2 available
USERCONSENT=Unknown check Unavailable 3 available
check Verified 0 1234 <<< y
check Canceled 2 1234 <<< n
USERCONSENT=DeviceBusy check DeviceBusy 2 1234
USERCONSENT=Unknown check Unavailable 3 1234
check "" 3 </dev/null
check "" 3 0 </dev/null
check "" 3 abc </dev/null
echo "$passed passed, $failed failed"
[ $failed = 0 ]

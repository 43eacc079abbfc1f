#!/bin/bash
# Tries each job over HTTP, as a browser posts, on fresh copies of the built site: as shipped (8181) and back-office (8182).
cd "$(dirname "$0")/.."
dotnet build src/Web.csproj -nologo -v q > /dev/null || exit 1
T=$(mktemp -d) P='ctl00$cphMain$' S1="?SchemeCode=S1&AMCCode=A1" passed=0 failed=0
cp -r src "$T/8181"
rm -rf "$T/8181/App_Data" "$T/8181/obj"
cp -r "$T/8181" "$T/8182"
sed -i 's/"false"/"true"/; s/"ON"/"OFF"/' "$T/8182/web.config"
trap 'kill $pids; rm -rf "$T"' EXIT
for port in 8181 8182; do
    SITE="$T/$port" PORT=$port ./run.sh > "$T/$port.log" 2>&1 & pids="$pids $!"
    for i in $(seq 90); do curl -sfo /dev/null 127.0.0.1:$port/MF/frmSchemeLookup.aspx && break; sleep 1; done
done

check() { # name, then a condition that the job must meet
    if eval "$2"; then passed=$((passed + 1)); else failed=$((failed + 1)); echo "FAILED: $1"; fi
}
signin() { # port user group
    PORT=$1 J="$T/$2.jar"
    curl -so /dev/null -b "$J" -c "$J" "127.0.0.1:$1/SignIn.axd?UserId=$2&GroupId=$3&ReturnUrl=/"
}
open() { FORM=127.0.0.1:$PORT/MF/frmPurchaseTransaction.aspx$1; curl -s -b "$J" -c "$J" "$FORM" > "$T/page"; }
post() { # posts the page back with its hidden fields and the given name=value pairs
    local a=()
    while read -r f; do a+=(--data-urlencode "$f"); done < <(grep -o '<input [^>]*type="hidden"[^>]*value="[^"]*"' "$T/page" |
        sed -E 's/.*name="([^"]*)".*value="([^"]*)".*/\1=\2/')
    for f in "$@"; do a+=(--data-urlencode "$f"); done
    curl -s -b "$J" -c "$J" "${a[@]}" "$FORM" > "$T/page"
}
submit() { post "${P}btnSubmit=Submit" "${P}txtAmount=$1" "${P}chkTC=on" "${@:2}"; }
confirm() { post "${P}btnConfirm=Confirm" "$@"; }
has() { grep -q -- "$1" "$T/page"; }
field() { sed -n "s/.*name=\"[^\"]*$1\"[^>]*value=\"\([^\"]*\)\".*/\1/p" "$T/page"; }
db() { sqlite3 "$T/$PORT/App_Data/MF.db" "$1"; }
sel() { has "selected=\"selected\" value=\"$1\""; }
shown() { has "$1\" style=\"display:block"; }

check "no sign-in: sent to SignIn.axd" \
    '[[ $(curl -so /dev/null -w %{redirect_url} 127.0.0.1:8181/MF/frmPurchaseTransaction.aspx) == */SignIn.axd?ReturnUrl=%2fMF%2f* ]]'
check "sign-in without a group: 400" '[ $(curl -so /dev/null -w %{http_code} 127.0.0.1:8181/SignIn.axd?UserId=C1) = 400 ]'

signin 8181 C1 G1
F12=('ctl00$ddlFolioNo=F12' 'ctl00$rblAllocationMode=Physical')
open
check "no query: MF38" 'has "Choose a scheme"'
open "$S1"
check "open a scheme" \
    'has "Growth Fund" && has 5000.00 && has "value=\"F12\"" && [ "$(field hidLoginThruOdin)" = 1 ]'
submit 6000 "${F12[@]}"
check "Submit" \
    '[ "$(field hidRMSFunds)" = 25000.5 ] && shown divConfirm && has "txtAmount\" [^>]*disabled" && has "chkTC\" [^>]*disabled"'
confirm "${F12[@]}"
check "Confirm" 'has "has been placed" &&
    [ "$(db "SELECT * FROM MFTransaction")" = "1|P|Purchase|C1|G1|S1|A1|F12|Physical|6000.0|C" ]'
open "$S1"
submit 4999
confirm
check "amount under the minimum" \
    'has "<li>The amount is below the scheme.s minimum purchase amount of 5000" && shown divSubmit && [ $(db "SELECT COUNT(*) FROM MFTransaction") = 1 ]'
open "$S1"
submit ""
confirm
check "empty amount: MF45" 'has "could not be placed"'
open "$S1"
submit 6000
post "${P}btnCancel=Cancel"
check "Cancel" 'shown divSubmit && ! has disabled'
post "${P}btnBack=Back"
check "Back" 'has "action=\"frmPurchaseTransaction.aspx\"" && has "name=\"AMCCode\""'

open "?TransactionMode=2&TransactionNo=1"
check "open an order to modify" \
    'has "Growth Fund" && sel F12 && has "value=\"Physical\" checked" && [ "$(field txtAmount)" = 6000.00 ] && [ "$(field hidAmount)" = 6000.00 ]'
submit 100 "${F12[@]}"
confirm "${F12[@]}"
check "modified amount under the minimum" 'has "minimum purchase amount" && [ "$(db "SELECT Amount FROM MFTransaction")" = 6000.0 ]'
submit 7000 "${F12[@]}"
confirm "${F12[@]}"
check "Confirm a modified order" 'has "has been modified" && [ "$(db "SELECT TransactionNo, Amount FROM MFTransaction")" = "1|7000.0" ]'
open "?TransactionMode=2&TransactionNo=99"
check "unknown order: MF19" 'has "scheme was not found"'

signin 8181 C2 G1
open "?SchemeCode=S2&AMCCode=A2"
check "no folio at the AMC (holding validation)" 'has "holds no folio" && has "btnSubmit\" value=\"Submit\" disabled"'
open "$S1"
submit 6000
check "client outside OM: no balance" '[ "$(field hidLoginThruOdin)" = 0 ] && [ "$(field hidRMSFunds)" = 0 ]'

signin 8182 S9 G2
open "$S1"
check "staff: client panel" 'has "txtClientId" && sel G2 && has btnGo'
CLIENT=('ctl00$txtClientId=C1' 'ctl00$ddlGroupId=G1')
post 'ctl00$btnGo=Go' "${CLIENT[@]}"
check "staff: Go" '[ "$(field hidLoginThruOdin)" = 1 ]'
submit 6000 "${CLIENT[@]}"
confirm "${CLIENT[@]}"
check "staff: order for the typed client" '[ "$(db "SELECT UserId, GroupId, Amount FROM MFTransaction")" = "C1|G1|6000.0" ]'
open "$S1&ClientId=C2&GroupId=G1"
submit 6000
confirm
check "staff: client from the query" \
    'has "value=\"C2\" [^>]*disabled" && sel G1 && [ "$(db "SELECT UserId, GroupId FROM MFTransaction WHERE TransactionNo = 2")" = "C2|G1" ]'
db "UPDATE MFTransaction SET FolioNo = 'F21', AllocationMode = 'Physical' WHERE TransactionNo = 2"
open "?TransactionMode=2&TransactionNo=2"
check "staff: open an order to modify (validation OFF)" \
    'has "value=\"C2\" [^>]*disabled" && sel G1 && sel F21 && has "value=\"Physical\" checked"'
submit 8000 'ctl00$ddlFolioNo=F21'
confirm 'ctl00$ddlFolioNo=F21'
check "staff: Confirm a modified order" 'has "has been modified" && [ "$(db "SELECT UserId, Amount FROM MFTransaction WHERE TransactionNo = 2")" = "C2|8000.0" ]'

echo "$passed passed, $failed failed"
[ $failed = 0 ]

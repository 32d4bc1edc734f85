#!/usr/bin/env bash
# Drives the site over HTTP on 127.0.0.1 the way a browser does, on its own ports and a fresh copy of
# the site with its own new database; other visitors are played with X-Forwarded-For. Redirects are
# never followed. Prints "N passed, N failed" last and exits non-zero on a failure.
set -u
cd "$(dirname "$0")/.."
PORT=18080
T=tmp/test
BASE=http://127.0.0.1:$PORT/Firewall
DB=$T/site/Firewall/Firewall.mdb
page=$T/page
passed=0 failed=0

rm -rf $T && mkdir -p $T && cp -r src $T/site && rm -f $DB
make -s run PORT=$PORT SITE=$T/site RUN=$T > $T/server.log 2>&1 &
trap 'kill $(cat $T/nginx.pid $T/mono.pid 2>/dev/null) 2>/dev/null' EXIT
for i in $(seq 120); do
    [ "$(curl -s -o /dev/null -w '%{http_code}' $BASE/Default.aspx)" = 200 ] && break
    sleep 1
done

check() { # NAME EXPECTED ACTUAL
    if [ "$2" = "$3" ]; then passed=$((passed + 1)); echo "ok   $1"
    else failed=$((failed + 1)); echo "FAIL $1: expected [$2], got [$3]"; fi
}
# the admin's browser: prints the status and the redirect, keeps the page and the cookies
browse() { echo $(curl -s -b $T/jar -c $T/jar -o $page -w '%{http_code} %{redirect_url}' "$@"); }
# posts the page last seen back to PAGE with the image button BUTTON clicked and the fields NAME=VALUE
postback() {
    local url=$BASE/$1 button=ctl00\$ContentPlaceHolder1\$$2 args=() f
    shift 2
    for f in __VIEWSTATE __EVENTVALIDATION; do
        args+=(--data-urlencode "$f=$(sed -n "s/.*id=\"$f\" value=\"\([^\"]*\)\".*/\1/p" $page)")
    done
    for f in "$@"; do args+=(--data-urlencode "ctl00\$ContentPlaceHolder1\$$f"); done
    browse "$url" "${args[@]}" -d "$button.x=3&$button.y=3"
}
login() { browse $BASE/Default.aspx > /dev/null; postback Default.aspx 'Login1$LoginButton' "Login1\$UserName=$1" "Login1\$Password=$2"; }
signed_in() { browse $BASE/Default.aspx > /dev/null; grep -c 'Change Admin Login Settings' $page; }
# the DataList item of the page last seen whose TextBox1 shows VALUE, and a field of an item
item() { grep -o "value=\"$1\" readonly=\"ReadOnly\" name=\"ctl00\$ContentPlaceHolder1\$DataList1\$ctl[0-9]*" $page | grep -o 'ctl[0-9]*$'; }
field() { grep -o "<input[^>]*name=\"ctl00\$ContentPlaceHolder1\$DataList1\$$1\$$2\"" $page | sed -n 's/.*value="\([^"]*\)".*/\1/p'; }
listed() { grep -o 'readonly="ReadOnly" name="[^"]*TextBox1"' $page | wc -l; }
# another visitor, from ADDRESS: prints the status and the redirect
visit() { echo $(curl -s -o /dev/null -w '%{http_code} %{redirect_url}' -H "X-Forwarded-For: $1" "${@:2}"); }
# the country and the access attempts recorded for ADDRESS (the IP-to-country data lists 203.0.113.0/24 as AU)
blocked() { sqlite3 $DB "SELECT Zemlja, BrojPokusaja FROM IPBlocker WHERE IPAdresa = '$1'"; }
HOME_PAGE="302 $BASE/Default.aspx"

echo "# admin login"
check "not signed in at first" 0 "$(signed_in)"
login admin wrong > /dev/null
check "a wrong password shows the failure text" 1 "$(grep -c 'Your login attempt was not successful' $page)"
check "a wrong password signs nobody in" 0 "$(signed_in)"
login "" admin > /dev/null
check "an empty user name signs nobody in" 0 "$(signed_in)"
check "admin/admin signs in" "$HOME_PAGE" "$(login admin admin)"
check "signed in, the change form shows" 1 "$(signed_in)"

echo "# change admin login"
check "saving signs out" "$HOME_PAGE" "$(postback Default.aspx ImageButton1 TextBox1=boss TextBox2=s3cret)"
check "signed out after saving" 0 "$(signed_in)"
login admin admin > /dev/null
check "the old pair no longer signs in" 0 "$(signed_in)"
login boss s3cret > /dev/null
check "the new pair signs in" 1 "$(signed_in)"

echo "# log out"
check "log out" "$HOME_PAGE" "$(postback Default.aspx ImageButton2)"
check "signed out" 0 "$(signed_in)"

echo "# IP Blocker"
check "not signed in, IPBlocker.aspx sends to Default.aspx" "$HOME_PAGE" "$(browse $BASE/IPBlocker.aspx)"
login boss s3cret > /dev/null
add_ip() { browse $BASE/IPBlocker.aspx > /dev/null; postback IPBlocker.aspx ImageButton3 "TextBox1=$1" "TextBox5=$2"; }
add_ip 8.8.8.8 http://example.org/eight > /dev/null
add_ip 1.1.1.1 "" > /dev/null
add_ip 10.1.2.3 "" > /dev/null
add_ip 5.249.170.1 "" > /dev/null
add_ip abc "" > /dev/null
add_ip "" "" > /dev/null
add_ip 1.2 "" > /dev/null
check "an IPv6 address is ignored too, back to the list" "302 $BASE/IPBlocker.aspx" "$(add_ip 2001:db8::1 "")"
browse $BASE/IPBlocker.aspx > /dev/null
i=$(item 8.8.8.8)
check "8.8.8.8: country, redirect, attempts, a time" "US http://example.org/eight 0 1" \
    "$(field $i TextBox6) $(field $i TextBox3) $(field $i TextBox4) $(field $i TextBox2 | grep -c .)"
check "10.1.2.3: country" RESERVED "$(field $(item 10.1.2.3) TextBox6)"
check "5.249.170.1, in no country's range: listed, no country" "1 " "$(item 5.249.170.1 | wc -l) $(field "$(item 5.249.170.1)" TextBox6)"
check "text that is no dotted IPv4 address adds no row" 4 "$(listed)"
postback IPBlocker.aspx "DataList1\$$(item 1.1.1.1)\$ImageButton1" > /dev/null
browse $BASE/IPBlocker.aspx > /dev/null
check "delete removes that row and no other" "3 1 1" "$(listed) $(item 8.8.8.8 | wc -l) $(item 10.1.2.3 | wc -l)"

echo "# BOT Blocker"
check "not signed in, BOTBlocker.aspx sends to Default.aspx" "$HOME_PAGE" "$(visit 127.0.0.1 $BASE/BOTBlocker.aspx)"
add_bot() { browse $BASE/BOTBlocker.aspx > /dev/null; postback BOTBlocker.aspx ImageButton3 "TextBox1=$1" "TextBox4=$2" > /dev/null; }
add_bot BadBot ""
add_bot EvilBot http://example.org/bots
browse $BASE/BOTBlocker.aspx > /dev/null
check "both bots listed with their redirects" "2 http://example.org/bots" "$(listed) $(field $(item BadBot) TextBox3)$(field $(item EvilBot) TextBox3)"
check "a bot with no redirect gets 403" 403 "$(visit 192.0.2.9 -A 'Mozilla/5.0 (compatible; BadBot/2.1)' $BASE/Default.aspx)"
check "a bot with a redirect gets 301 there" "301 http://example.org/bots" "$(visit 192.0.2.9 -A EvilBot $BASE/Default.aspx)"
browse $BASE/BOTBlocker.aspx > /dev/null
check "its last visit shows" 1 "$(field $(item BadBot) TextBox2 | grep -c .)"
postback BOTBlocker.aspx "DataList1\$$(item EvilBot)\$ImageButton1" > /dev/null
browse $BASE/BOTBlocker.aspx > /dev/null
check "delete removes that bot and no other" "1 1" "$(listed) $(item BadBot | wc -l)"
add_bot "" ""
check "a bot saved with no name blocks no one" 200 "$(visit 192.0.2.9 $BASE/Default.aspx)"

echo "# the firewall"
sqlite3 $DB "DELETE FROM IPBlocker"
check "an ordinary request gets 200, over IPv6 too" "200 200" "$(visit 203.0.113.99 $BASE/Default.aspx) $(visit ::1 $BASE/Default.aspx)"
check "no database connection stays open after a request" 0 \
    "$(visit 203.0.113.99 $BASE/Default.aspx > /dev/null; ls -l /proc/$(cat $T/mono.pid)/fd | grep -c 'Firewall.mdb$')"
check "a keyword in the query string gets 403" 403 "$(visit 203.0.113.10 "$BASE/Default.aspx?id=1;drop%20table%20x")"
check "its address is recorded with its country" "AU|0" "$(blocked 203.0.113.10)"
check "and stays blocked" 403 "$(visit 203.0.113.10 $BASE/Default.aspx)"
check "a keyword in a form field gets 403" 403 "$(visit 203.0.113.1 -d 'q=1 UNION SELECT 2' $BASE/Default.aspx)"
check "a keyword in a cookie gets 403" 403 "$(visit 203.0.113.12 -b 'c=xp_cmdshell' $BASE/Default.aspx)"
check "both are recorded" "AU|0 AU|0" "$(blocked 203.0.113.1) $(blocked 203.0.113.12)"
check "so are IPv6 and addresses in no country's range" "403 403 RESERVED|0 |0" \
    "$(visit 2001:db8::1 "$BASE/Default.aspx?a=;") $(visit 5.249.170.1 "$BASE/Default.aspx?a=;") $(blocked 2001:db8::1) $(blocked 5.249.170.1)"

echo "# blocked addresses"
sqlite3 $DB "DELETE FROM IPBlocker; INSERT INTO IPBlocker (IPAdresa, Redirekcija, BrojPokusaja) VALUES
    ('192.0.2.1', '', 0), ('192.0.2.2', 'http://example.org/away', 0), ('192.0.2.30', '', 0)"
visit 192.0.2.1 $BASE/Default.aspx > /dev/null
check "a listed address gets 403" 403 "$(visit 192.0.2.1 $BASE/Default.aspx)"
check "one with a redirect gets 301 there" "301 http://example.org/away" "$(visit 192.0.2.2 $BASE/Default.aspx)"
check "a longer listed address lets a shorter one through" 200 "$(visit 192.0.2.3 $BASE/Default.aspx)"
check "each visit counts one access attempt" "2 1 0" "$(sqlite3 $DB "SELECT group_concat(BrojPokusaja, ' ') FROM IPBlocker")"

echo "# blocked ranges"
sqlite3 $DB "DELETE FROM IPBlocker; INSERT INTO IPBlocker (IPAdresa, Redirekcija, BrojPokusaja) VALUES
    ('2001:db8::1', '', 0), ('192.0.0.0', '', 0), ('198.51.0.0', '', 0), ('203.0.113.0', '', 0)"
check "a.0.0.0 blocks inside" 403 "$(visit 192.0.2.20 $BASE/Default.aspx)"
check "a.b.0.0 blocks inside" 403 "$(visit 198.51.100.20 $BASE/Default.aspx)"
check "a.b.c.0 blocks inside" 403 "$(visit 203.0.113.20 $BASE/Default.aspx)"
check "a.b.0.0 lets another b through" 200 "$(visit 198.18.0.20 $BASE/Default.aspx)"
check "a.b.c.0 lets another c through" 200 "$(visit 203.0.114.20 $BASE/Default.aspx)"

echo "$passed passed, $failed failed"
[ $failed = 0 ]

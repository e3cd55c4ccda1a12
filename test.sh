#!/bin/bash
dotnet build -v q || exit 1
s=$PWD; cd $(mktemp -d); chmod 755 .; cp -r $s/bin/Debug/net48 b; rm -f b/log.txt; P=0; F=0
printf 'protocols=pop3\nlisten=127.0.0.1\npassdb {\ndriver=static\nargs=password=pw\n}\nuserdb {\ndriver=static\nargs=uid=nobody gid=nogroup\n}\nmail_location=maildir:%s/m\n' $PWD >d.conf
dovecot -c d.conf; /usr/bin/python3 -m aiosmtpd -n -l 127.0.0.1:25 -c aiosmtpd.handlers.Mailbox s &
sqlite3 db <$s/schema.sql; python3 $s/stubs/sqlserver.py db 2>/dev/null &
echo '<configuration><connectionStrings><add connectionString="Server=127.0.0.1"/></connectionStrings></configuration>' >web.config
sed -i "s|C:.*web.config|$PWD/web.config|;s|\"\"|\"pw\"|" b/*.config
run() { timeout 60 xvfb-run -a mono b/*.exe; }
pass() { if [ $? = 0 ]; then ((P++)); else ((F++)); echo FAIL: $1; fi; }
r='App_Data\diskalert_sendto.txt'; d='C:\helpdesk_service\'; y=$d$(date -d yesterday +%F)
mkdir -p m/new; printf 'From: a@x\nSubject: =?UTF-8?B?5rWL6K+V?=\n\nhi\n' >m/new/1; printf 'From: b@x\n\nyo\n' >m/new/2
chown -R nobody m; : >$r; run
[ "$(sqlite3 db 'select mailfrom,subject,trim(body,char(13,10)) from helpdesk_mail order by 1')" = "a@x|测试|hi
b@x||yo" ] && [ -z "$(find m/*/ -type f)" ]; pass "mail intake"
sqlite3 db "insert into helpdesk_svr values('web1','ip1',1),('db1','ip2',1),('ok1','ip3',0)"
printf ops@x >$r; mkdir $y; run
python3 -c "import mailbox,email.header as h
for m in mailbox.Maildir('s'): print(m['To'], h.make_header(h.decode_header(m['Subject'])), m.get_payload(decode=True).decode())" >mail
[ $(wc -l <mail) = 1 ] && grep -q '^ops@x 磁盘空间不足 .*web1(ip为ip1).*db1(ip为ip2)' mail && ! grep -q ok1 mail && [ -d $d$(date +%F) ] && [ ! -e $y ]; pass "disk alert"
rm -r C*; : >$r; run; [ $(ls s/new | wc -l) = 1 ] && ! ls -d C* 2>&-; pass "empty recipient file"
printf ops@x >$r; sed -i s/pw/bad/ b/*.config; run && grep -q AuthenticationException b/log.txt && ! ls -d C* 2>&-; pass "refused login"
doveadm -c d.conf stop; kill %1 %2
echo "$P passed, $F failed"; [ $F = 0 ]

# make: the OleDb stand-in and the database; make test: the site's tests; make run: serve the site.
PORT = 8080
SITE = src
RUN = tmp/run
MONO_PORT = $(shell expr $(PORT) + 1)
DATA = node_modules/@ip-location-db/geo-whois-asn-country/geo-whois-asn-country-ipv4-num.csv

all: src/bin/OleDb.dll src/Firewall/Firewall.mdb

src/bin/OleDb.dll: stubs/OleDb.cs
	mkdir -p src/bin
	mcs -t:library -r:System.Data -r:Mono.Data.Sqlite -out:$@ $<

$(DATA): package.json package-lock.json
	npm ci --no-audit --no-fund
	touch $@

# Made only when absent, so the admin's lists survive a rebuild.
%/Firewall.mdb: | $(DATA)
	rm -f $@.tmp
	sqlite3 $@.tmp < src/Firewall/Firewall.sql
	sqlite3 $@.tmp ".import --csv $(DATA) IpToCountry"
	mv $@.tmp $@

test: src/bin/OleDb.dll $(DATA)
	bash tests/site.sh

define NGINX_CONF
daemon off;
pid nginx.pid;
events {}
http {
	access_log off;
	client_body_temp_path body;
	fastcgi_temp_path fastcgi;
	proxy_temp_path proxy;
	scgi_temp_path scgi;
	uwsgi_temp_path uwsgi;
	server {
		listen 127.0.0.1:$(PORT);
		root $(abspath $(SITE));
		location / {
			include /etc/nginx/fastcgi_params;
			fastcgi_param PATH_INFO "";
			fastcgi_param SCRIPT_FILENAME $$document_root$$fastcgi_script_name;
			fastcgi_pass 127.0.0.1:$(MONO_PORT);
		}
	}
}
endef
export NGINX_CONF

# Serves $(SITE) at http://127.0.0.1:$(PORT)/ until stopped; the servers' process ids are left in $(RUN).
run: src/bin/OleDb.dll $(SITE)/Firewall/Firewall.mdb
	mkdir -p $(RUN) && printf '%s\n' "$$NGINX_CONF" > $(RUN)/nginx.conf
	fastcgi-mono-server4 /applications=/:$(SITE) /socket=tcp:127.0.0.1:$(MONO_PORT) & echo $$! > $(RUN)/mono.pid; \
	trap 'kill $$(cat $(RUN)/mono.pid)' EXIT; trap exit INT TERM; nginx -p $(RUN) -c nginx.conf -e stderr

.PHONY: all test run

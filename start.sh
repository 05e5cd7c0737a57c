#!/bin/sh
# Starts the plan review module: builds it, starts fastcgi-mono-server4 on the web root src/ behind nginx on
# http://127.0.0.1:${PORT:-8080}/ (the database is made on the first request, which this script sends), prints
# the address and stays in the foreground until stopped (Ctrl-C, or "./start.sh stop" from another shell with
# the same PORT). Process ids and logs are kept in .run/<port>/.
set -e
ROOT=$(cd "$(dirname "$0")" && pwd)
PORT=${PORT:-8080}
RUN="$ROOT/.run/$PORT"

stop_pid() {
	if [ -f "$1" ]; then
		pid=$(cat "$1")
		if kill -0 "$pid" 2>/dev/null; then
			kill "$pid" 2>/dev/null || true
			n=0
			while kill -0 "$pid" 2>/dev/null && [ $n -lt 50 ]; do sleep 0.1; n=$((n + 1)); done
			kill -0 "$pid" 2>/dev/null && kill -9 "$pid" 2>/dev/null || true
		fi
		rm -f "$1"
	fi
}

stop_all() {
	stop_pid "$RUN/nginx.pid"
	stop_pid "$RUN/fastcgi.pid"
}

if [ "$1" = "stop" ]; then
	stop_all
	echo "Stopped what ran on port $PORT."
	exit 0
fi

if [ -f "$RUN/fastcgi.pid" ] && kill -0 "$(cat "$RUN/fastcgi.pid")" 2>/dev/null; then
	echo "Already running on port $PORT (./start.sh stop to stop it)." >&2
	exit 1
fi

mkdir -p "$ROOT/.run"
if [ -z "$SKIP_BUILD" ]; then
	echo "Building..."
	dotnet build "$ROOT/src/Welririx.CDR.Planning.csproj" -nologo -v q >"$ROOT/.run/build.log" 2>&1 || { cat "$ROOT/.run/build.log" >&2; exit 1; }
fi

mkdir -p "$RUN/body" "$RUN/fcgi"
FCGI_PORT=${FCGI_PORT:-$(python3 -c 'import socket; s = socket.socket(); s.bind(("127.0.0.1", 0)); print(s.getsockname()[1])')}

cat >"$RUN/nginx.conf" <<EOF
daemon off;
pid $RUN/nginx.pid;
error_log $RUN/error.log;
events {}
http {
	access_log off;
	client_body_temp_path $RUN/body;
	fastcgi_temp_path $RUN/fcgi;
	server {
		listen 127.0.0.1:$PORT;
		location = / { return 302 /Portal.axd; }
		location / {
			root $ROOT/src;
			fastcgi_pass 127.0.0.1:$FCGI_PORT;
			fastcgi_read_timeout 600s;
			include /etc/nginx/fastcgi_params;
			fastcgi_param PATH_INFO "";
			fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
		}
	}
}
EOF

trap 'stop_all; exit 0' INT TERM
trap 'stop_all' EXIT

fastcgi-mono-server4 /applications=/:"$ROOT/src" /socket=tcp:127.0.0.1:"$FCGI_PORT" >"$RUN/fastcgi.log" 2>&1 &
echo $! >"$RUN/fastcgi.pid"
nginx -c "$RUN/nginx.conf" -p "$RUN" >"$RUN/nginx.log" 2>&1 &
echo $! >"$RUN/nginx.pid"

# The first request makes the database (when it is missing) and compiles the home page.
n=0
until curl -s -o /dev/null -w '%{http_code}' "http://127.0.0.1:$PORT/Portal.axd" 2>/dev/null | grep -q 200; do
	n=$((n + 1))
	if [ $n -gt 120 ] || ! kill -0 "$(cat "$RUN/fastcgi.pid")" 2>/dev/null; then
		echo "The server did not start; see $RUN/fastcgi.log and $RUN/error.log." >&2
		exit 1
	fi
	sleep 1
done

echo "Serving http://127.0.0.1:$PORT/ (Ctrl-C or ./start.sh stop to stop)."
wait

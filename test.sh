#!/usr/bin/env bash
# Builds simpleFTP and runs it as a user does against a local pyftpdlib server.
cd "$(dirname "$0")"
project=src/book/exercises/exercise2/csharp/code/source/simpleFTP/simpleFTP
tmp=$(mktemp -d)
trap 'kill "$server" 2>/dev/null; rm -rf "$tmp"' EXIT
dotnet build "$project" -o "$tmp/out" -nologo -v q >/dev/null || { echo "build failed"; echo "0 passed, 1 failed"; exit 1; }

mkdir -p "$tmp/server/incoming" "$tmp/local/sub"
echo one > "$tmp/server/first.txt"
echo two > "$tmp/server/second.txt"
port=$((20000 + RANDOM % 20000))
/usr/bin/python3 -m pyftpdlib -i 127.0.0.1 -p "$port" -u user -P secret -w -d "$tmp/server" >"$tmp/server.log" 2>&1 &
server=$!
for _ in $(seq 50); do (exec 3<>"/dev/tcp/127.0.0.1/$port") 2>/dev/null && break; sleep 0.2; done

ftp() { dotnet "$tmp/out/simpleFTP.dll" "$1" "127.0.0.1:$port" user secret "${@:2}"; }
passed=0 failed=0
check() { if [ "$2" = 0 ]; then passed=$((passed + 1)); echo "ok: $1"; else failed=$((failed + 1)); echo "FAILED: $1"; fi; }

listing=$(ftp get | tr -d '\r')
grep -qx first.txt <<<"$listing" && grep -qx second.txt <<<"$listing"
check "get lists the remote working directory" $?

printf 'bytes\0\377\n' > "$tmp/local/sub/upload.bin"
ftp upload /incoming/ "$tmp/local/sub/upload.bin" && cmp -s "$tmp/local/sub/upload.bin" "$tmp/server/incoming/upload.bin"
check "upload puts the file in the folder under its own name" $?
rm -f "$tmp/server/incoming/upload.bin"
ftp upload incoming "$tmp/local/sub/upload.bin" && cmp -s "$tmp/local/sub/upload.bin" "$tmp/server/incoming/upload.bin"
check "upload takes a folder name without slashes" $?

server_files() { (cd "$tmp/server" && find . -type f -exec md5sum {} +); }
before=$(server_files)
out=$(ftp unknown)
[ -z "$out" ] && [ "$before" = "$(server_files)" ]
check "an unknown command does nothing" $?

echo "$passed passed, $failed failed"
[ "$failed" = 0 ]

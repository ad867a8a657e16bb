#!/usr/bin/env bash
# Stand-in for the news API: serves the sample payloads in stubs/news/ on 127.0.0.1 (port $1, default 8000).
exec python3 -m http.server "${1:-8000}" --bind 127.0.0.1 --directory "$(dirname "$0")/news"

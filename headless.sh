#!/usr/bin/env bash
# Runs the given command headless: its own Xvfb on a free display, with the X server's default
# visual for SDL (the game asks for multisampling, which no Xvfb visual offers) and a silent
# OpenAL device. Stops that Xvfb when the command ends and exits with the command's status.
set -u
display=99
while [ -e "/tmp/.X11-unix/X$display" ] || [ -e "/tmp/.X$display-lock" ]; do
    display=$((display + 1))
done
Xvfb ":$display" -screen 0 1280x720x24 -nolisten tcp >/dev/null 2>&1 &
xvfb=$!
trap 'kill "$xvfb" 2>/dev/null; wait "$xvfb" 2>/dev/null' EXIT
for _ in $(seq 50); do
    xdpyinfo -display ":$display" >/dev/null 2>&1 && break
    sleep 0.1
done
export DISPLAY=":$display"
export SDL_VIDEO_X11_WINDOW_VISUALID="$(xdpyinfo -display ":$display" | awk '/default visual id/{print $4}')"
export ALSOFT_DRIVERS="${ALSOFT_DRIVERS:-null}"
"$@"

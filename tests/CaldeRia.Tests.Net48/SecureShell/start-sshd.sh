#!/bin/sh
# Starts an OpenSSH server on 127.0.0.1 for the SecureShell tests, with a test user made for the run.
# Needs root and Debian's openssh-server. Settings (the tests read the same variables, same defaults):
#   CALDERIA_SSH_HOST (127.0.0.1:2222), CALDERIA_SSH_USER (calderiatest), CALDERIA_SSH_PASSWORD (Calderia-Test-1)
# Stop it with: kill "$(cat "$RUNDIR/sshd.pid")"
set -e
HOSTPORT="${CALDERIA_SSH_HOST:-127.0.0.1:2222}"
PORT="${HOSTPORT##*:}"
USERNAME="${CALDERIA_SSH_USER:-calderiatest}"
PASSWORD="${CALDERIA_SSH_PASSWORD:-Calderia-Test-1}"
RUNDIR="${CALDERIA_SSH_RUNDIR:-${TMPDIR:-/tmp}/calderia-sshd}"

mkdir -p "$RUNDIR" /run/sshd
id "$USERNAME" >/dev/null 2>&1 || useradd -m -s /bin/bash "$USERNAME"
echo "$USERNAME:$PASSWORD" | chpasswd
[ -f "$RUNDIR/host_ed25519" ] || ssh-keygen -q -t ed25519 -N '' -f "$RUNDIR/host_ed25519"
cat > "$RUNDIR/sshd_config" <<CONF
ListenAddress 127.0.0.1
Port $PORT
HostKey $RUNDIR/host_ed25519
PidFile $RUNDIR/sshd.pid
PasswordAuthentication yes
KbdInteractiveAuthentication yes
UsePAM yes
PermitRootLogin no
AllowUsers $USERNAME
Subsystem sftp internal-sftp
CONF
if [ -f "$RUNDIR/sshd.pid" ] && kill -0 "$(cat "$RUNDIR/sshd.pid")" 2>/dev/null; then
  kill "$(cat "$RUNDIR/sshd.pid")"; sleep 1
fi
/usr/sbin/sshd -f "$RUNDIR/sshd_config"
echo "sshd on 127.0.0.1:$PORT for $USERNAME (pid $(cat "$RUNDIR/sshd.pid"))"

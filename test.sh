#!/bin/bash
# Installs what the tests need on a clean Debian machine, starts MariaDB and sshd on loopback,
# builds the solution and runs the tests under Mono. Run as root from anywhere.
set -e
cd "$(dirname "$0")"

need=""
command -v mono >/dev/null || need="$need mono-complete"
[ -x /usr/sbin/mariadbd ] || need="$need mariadb-server"
[ -x /usr/sbin/sshd ] || need="$need openssh-server"
if [ -n "$need" ]; then
    apt-get update
    DEBIAN_FRONTEND=noninteractive apt-get install -y $need
fi

# MariaDB on loopback: root without a password, as on the PBX.
if ! mysqladmin ping --silent 2>/dev/null; then
    mkdir -p /run/mysqld && chown mysql:mysql /run/mysqld
    (mysqld_safe --bind-address=127.0.0.1 >/dev/null 2>&1 &)
    for i in $(seq 1 60); do mysqladmin ping --silent 2>/dev/null && break; sleep 1; done
fi
mysql -u root -e "ALTER USER 'root'@'localhost' IDENTIFIED VIA mysql_native_password USING PASSWORD(''); FLUSH PRIVILEGES;" 2>/dev/null \
    || mysql -u root --password= -e "SELECT 1" >/dev/null

# sshd on loopback, with the user that the tests log in as.
id dialtest >/dev/null 2>&1 || useradd -m -s /bin/bash dialtest
echo 'dialtest:dialtest' | chpasswd
ssh-keygen -A >/dev/null
mkdir -p /run/sshd
pgrep -x sshd >/dev/null || /usr/sbin/sshd -o ListenAddress=127.0.0.1 -o PasswordAuthentication=yes

dotnet test DialQuadetro.sln

#!/usr/bin/env bash
# Brings up the directory that stands in for the Active Directory domain controller: installs
# Debian's slapd when it is missing and starts an instance of its own on 127.0.0.1:10389 (no
# systemd needed; it runs as root in a container), with the few Active Directory attributes the
# directory reader (013) asks for (sAMAccountName, userAccountControl, objectGUID, memberOf,
# objectCategory, whenChanged, userPrincipalName) and a small directory under dc=sytaro,dc=test:
#   reader account  cn=reader,dc=sytaro,dc=test  password reader-secret  (searching needs a bind)
#   users           ou=Users: asmith (with mail), bjones (disabled, e-mail from userPrincipalName),
#                   cwhite (no displayName, so the reader skips it)
#   group           cn=Door Users,ou=Groups (asmith's memberOf)
# The Active Directory settings then read: domain 127.0.0.1:10389/dc=sytaro,dc=test, username
# cn=reader,dc=sytaro,dc=test. Running it again changes nothing that is already there.
set -euo pipefail

PORT=${SYTARO_LDAP_PORT:-10389}
DIR=${SYTARO_LDAP_DIR:-/var/lib/sytaro-ldap}
SUFFIX="dc=sytaro,dc=test"
ADMIN_DN="cn=admin,$SUFFIX"
ADMIN_PASSWORD=admin-secret
READER_PASSWORD=reader-secret
URL="ldap://127.0.0.1:$PORT/"

if ! command -v slapd >/dev/null && [ ! -x /usr/sbin/slapd ] || ! command -v ldapadd >/dev/null; then
    export DEBIAN_FRONTEND=noninteractive
    apt-get update -qq
    apt-get install -y -qq slapd ldap-utils >/dev/null
fi
PATH=$PATH:/usr/sbin

mkdir -p "$DIR/db"

cat > "$DIR/ad.schema" <<'EOF'
# The Active Directory attributes the directory reader asks for, with their Active Directory OIDs,
# and a user class that carries them.
attributetype ( 1.2.840.113556.1.4.221 NAME 'sAMAccountName'
    EQUALITY caseIgnoreMatch SUBSTR caseIgnoreSubstringsMatch
    SYNTAX 1.3.6.1.4.1.1466.115.121.1.15 SINGLE-VALUE )
attributetype ( 1.2.840.113556.1.4.656 NAME 'userPrincipalName'
    EQUALITY caseIgnoreMatch SYNTAX 1.3.6.1.4.1.1466.115.121.1.15 SINGLE-VALUE )
attributetype ( 1.2.840.113556.1.4.8 NAME 'userAccountControl'
    EQUALITY integerMatch SYNTAX 1.3.6.1.4.1.1466.115.121.1.27 SINGLE-VALUE )
attributetype ( 1.2.840.113556.1.4.2 NAME 'objectGUID'
    EQUALITY octetStringMatch SYNTAX 1.3.6.1.4.1.1466.115.121.1.40 SINGLE-VALUE )
attributetype ( 1.2.840.113556.1.2.102 NAME 'memberOf'
    EQUALITY distinguishedNameMatch SYNTAX 1.3.6.1.4.1.1466.115.121.1.12 )
attributetype ( 1.2.840.113556.1.4.782 NAME 'objectCategory'
    EQUALITY caseIgnoreMatch SYNTAX 1.3.6.1.4.1.1466.115.121.1.15 SINGLE-VALUE )
attributetype ( 1.2.840.113556.1.2.3 NAME 'whenChanged'
    EQUALITY generalizedTimeMatch ORDERING generalizedTimeOrderingMatch
    SYNTAX 1.3.6.1.4.1.1466.115.121.1.24 SINGLE-VALUE )
objectclass ( 1.2.840.113556.1.5.9 NAME 'user' SUP inetOrgPerson STRUCTURAL
    MUST ( sAMAccountName $ objectGUID )
    MAY ( userPrincipalName $ userAccountControl $ memberOf $ objectCategory $ whenChanged ) )
EOF

cat > "$DIR/slapd.conf" <<EOF
include /etc/ldap/schema/core.schema
include /etc/ldap/schema/cosine.schema
include /etc/ldap/schema/inetorgperson.schema
include $DIR/ad.schema
pidfile $DIR/slapd.pid
modulepath /usr/lib/ldap
moduleload back_mdb
database mdb
suffix "$SUFFIX"
rootdn "$ADMIN_DN"
rootpw $ADMIN_PASSWORD
directory $DIR/db
# As on a domain controller, only a signed-in account may search.
access to attrs=userPassword by anonymous auth by * none
access to * by users read by * none
EOF

if ! ldapsearch -x -H "$URL" -s base -b "" >/dev/null 2>&1; then
    slapd -f "$DIR/slapd.conf" -h "$URL"
    for _ in $(seq 1 30); do
        ldapsearch -x -H "$URL" -s base -b "" >/dev/null 2>&1 && break
        sleep 0.5
    done
fi

if ! ldapsearch -x -H "$URL" -D "$ADMIN_DN" -w "$ADMIN_PASSWORD" -s base -b "$SUFFIX" >/dev/null 2>&1; then
    ldapadd -x -H "$URL" -D "$ADMIN_DN" -w "$ADMIN_PASSWORD" >/dev/null <<EOF
dn: $SUFFIX
objectClass: dcObject
objectClass: organization
dc: sytaro
o: Sytaro test directory

dn: cn=reader,$SUFFIX
objectClass: person
cn: reader
sn: reader
userPassword: $(slappasswd -s "$READER_PASSWORD")

dn: ou=Users,$SUFFIX
objectClass: organizationalUnit
ou: Users

dn: ou=Groups,$SUFFIX
objectClass: organizationalUnit
ou: Groups

dn: cn=Door Users,ou=Groups,$SUFFIX
objectClass: groupOfNames
cn: Door Users
member: cn=Alice Smith,ou=Users,$SUFFIX

dn: cn=Alice Smith,ou=Users,$SUFFIX
objectClass: user
cn: Alice Smith
sn: Smith
givenName: Alice
initials: M
displayName: Alice Smith
sAMAccountName: asmith
mail: alice.smith@sytaro.test
userPrincipalName: asmith@sytaro.test
userAccountControl: 512
objectGUID:: ESIzRFVmd4iZqrvM3e7/AA==
memberOf: cn=Door Users,ou=Groups,$SUFFIX
objectCategory: person
whenChanged: 20240101120000Z

dn: cn=Bob Jones,ou=Users,$SUFFIX
objectClass: user
cn: Bob Jones
sn: Jones
displayName: Bob Jones
sAMAccountName: bjones
userPrincipalName: bjones@sytaro.test
userAccountControl: 514
objectGUID:: AAECAwQFBgcICQoLDA0ODw==
objectCategory: person
whenChanged: 20240102120000Z

dn: cn=Carol White,ou=Users,$SUFFIX
objectClass: user
cn: Carol White
sn: White
sAMAccountName: cwhite
userPrincipalName: cwhite@sytaro.test
userAccountControl: 512
objectGUID:: ICEiIyQlJicoKSorLC0uLw==
objectCategory: person
whenChanged: 20240103120000Z
EOF
fi

echo "Directory (slapd) is up on $URL with $SUFFIX (reader cn=reader,$SUFFIX)"

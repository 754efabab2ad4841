#!/bin/bash
# Starts the program with its stand-ins: the Google Voice stand-in server and Debian's aiosmtpd as
# the SMTP server on 127.0.0.1, and copies of the sample contact files in a scratch folder.
set -e
cd "$(dirname "$0")/.."
dotnet build GoogleVoice.csproj -nologo -v q
dotnet build stubs/GoogleVoiceServer/GoogleVoiceServer.csproj -nologo -v q
scratch=$(mktemp -d)
cp stubs/GData/contacts.xml "$scratch/gdata.xml"
cp stubs/Outlook/contacts.xml "$scratch/outlook.xml"
trap 'kill $(jobs -p) 2>/dev/null' EXIT
mono stubs/GoogleVoiceServer/bin/Debug/net48/GoogleVoiceServer.exe 8765 stubs/GoogleVoiceServer/account.xml &
/usr/bin/python3 -m aiosmtpd -n -l 127.0.0.1:8025 &
export MONO_IOMAP=all GOOGLEVOICE_URL=http://127.0.0.1:8765 GDATA_CONTACTS="$scratch/gdata.xml" OUTLOOK_CONTACTS="$scratch/outlook.xml"
mono bin/Debug/net48/GoogleVoice.exe

#!/usr/bin/env python3
"""Writes the serialized FileDescriptorProto embedded in a protoc-generated *Reflection.cs file.

usage: extract_descriptor.py <Reflection.cs> <out.pb>
The descriptor is the base64 text passed to FromBase64String (a protocol's encoding).
"""
import base64
import re
import sys

source = open(sys.argv[1], encoding="utf-8-sig").read()
match = re.search(r"FromBase64String\(\s*string\.Concat\((.*?)\)\);", source, re.S)
if match is None:
    sys.exit("no embedded descriptor in " + sys.argv[1])
text = "".join(re.findall(r'"([^"]*)"', match.group(1)))
open(sys.argv[2], "wb").write(base64.b64decode(text))

#!/usr/bin/env python3
"""Gives a decoded FileDescriptorProto (protoc --decode text format, stdin to stdout) the names
the code uses.

usage: patch_descriptor.py <name>
The descriptors carry their maker's name (the second part of java_package, com.<maker>.) in
csharp_namespace and in a few field and enum value names, where the code has <name>. Every
other line, java_package included, stays as it is.
"""
import re
import sys

new = sys.argv[1]
text = sys.stdin.read()
maker = re.search(r'java_package: "com\.(\w+)\.', text).group(1)
forms = [(maker.upper(), new.upper()), (maker.capitalize(), new.capitalize()), (maker.lower(), new.lower())]
out = []
for line in text.split("\n"):
    if "java_package" not in line:
        for old, replacement in forms:
            line = line.replace(old, replacement)
    out.append(line)
sys.stdout.write("\n".join(out))

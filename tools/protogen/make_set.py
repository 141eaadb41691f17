#!/usr/bin/env python3
"""Joins FileDescriptorProto files (*.pb, one file each) and FileDescriptorSets into one FileDescriptorSet.

usage: make_set.py <out.pb> <in.pb>...
A FileDescriptorSet is field 1 (repeated FileDescriptorProto), so each single descriptor is
written as tag 0x0a, its varint length and its bytes; a set given as input is copied as is.
"""
import sys


def varint(n):
    out = bytearray()
    while True:
        b = n & 0x7F
        n >>= 7
        out.append(b | (0x80 if n else 0))
        if not n:
            return bytes(out)


with open(sys.argv[1], "wb") as out:
    for path in sys.argv[2:]:
        data = open(path, "rb").read()
        if path.endswith(".set.pb"):
            out.write(data)
        else:
            out.write(b"\x0a" + varint(len(data)) + data)

#!/usr/bin/env python3
"""Splits one protoc C# output file into one file per top-level type.

usage: split_generated.py <generated.cs> <out dir> <tree dir>...
A type that a file under a tree dir (outside <out dir>) already declares at namespace level,
in the same namespace, is left out, so the build holds one copy of each class; that includes
the *Reflection holder when the tree has it.
"""
import os
import re
import sys

DECL = re.compile(r"\b(?:class|enum|struct|interface)\s+(\w+)")


def strip(text):
    # drops comments and string literals so that braces inside them are not counted
    text = re.sub(r"//[^\n]*", "", text)
    text = re.sub(r"/\*.*?\*/", "", text, flags=re.S)
    text = re.sub(r'@"(?:[^"]|"")*"', '""', text)
    return re.sub(r'"(?:\\.|[^"\\\n])*"', '""', text)


def top_level_types(text):
    """(namespace, name) of each type declared directly inside a namespace."""
    found = []
    text = strip(text)
    file_ns = re.search(r"^\s*namespace\s+([\w.]+)\s*;", text, re.M)
    stack = []  # one entry per open brace: namespace name, or None for any other block
    pending_ns = None
    pos = 0
    for m in re.finditer(r"namespace\s+([\w.]+)\s*\{|\{|\}|\b(?:class|enum|struct|interface)\s+\w+", text):
        tok = m.group(0)
        if tok.startswith("namespace"):
            stack.append(m.group(1))
        elif tok == "{":
            stack.append(None)
        elif tok == "}":
            if stack:
                stack.pop()
        else:
            name = DECL.match(tok).group(1)
            namespaces = [s for s in stack if s]
            inside_type = any(s is None for s in stack)
            if not inside_type:
                ns = ".".join(namespaces) or (file_ns.group(1) if file_ns else "")
                found.append((ns, name))
    return found


def main():
    generated, out_dir = sys.argv[1], os.path.abspath(sys.argv[2])
    present = set()
    for tree in sys.argv[3:]:
        for root, dirs, files in os.walk(tree):
            if os.path.abspath(root).startswith(out_dir):
                continue
            for f in files:
                if f.endswith(".cs"):
                    present.update(top_level_types(open(os.path.join(root, f), encoding="utf-8-sig").read()))

    lines = open(generated, encoding="utf-8").read().split("\n")
    ns_line = next(i for i, l in enumerate(lines) if l.startswith("namespace "))
    namespace = lines[ns_line].split()[1]
    head = lines[:ns_line + 1]
    tail = ["", "}", "", "#endregion Designer generated code", ""]

    os.makedirs(out_dir, exist_ok=True)
    prefix, block, name, written, skipped = [], None, None, [], []
    for line in lines[ns_line + 1:]:
        if block is None:
            if line.startswith("  ///") or line.startswith("  ["):
                prefix.append(line)
            elif line.startswith("  public ") or line.startswith("  internal "):
                name = DECL.search(line).group(1)
                block = prefix + [line]
                prefix = []
            else:
                prefix = []
        else:
            block.append(line)
            if line == "  }":
                if (namespace, name) in present:
                    skipped.append(name)
                else:
                    with open(os.path.join(out_dir, name + ".cs"), "w", encoding="utf-8", newline="\n") as f:
                        f.write("\n".join(head + [""] + block + tail))
                    written.append(name)
                block = None
    print("%s: %d written, %d already in the tree (%s)" % (
        os.path.basename(generated), len(written), len(skipped), ", ".join(skipped)))


main()

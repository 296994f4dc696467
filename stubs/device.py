#!/usr/bin/env python3
"""Stand-in for the serial device (not the real device): a pseudo-terminal that answers the
f (configuration) and p (flash update) commands that PELDEVEXCommand sends.

Usage: device.py PORT_PATH [--grade basic|advanced] [--idcode HEX] [--image FILE]
PORT_PATH becomes a link to the pty; type it into the program's port box. The grade gives the
ID code and whether the file-limit word exists (advanced only); --idcode answers another code,
e.g. a basic unit that takes the advanced code. close writes the flashed block to FILE.
"""
import argparse
import os
import pty
import signal
import sys
import tty

IDCODES = {"basic": "454D4330345800000000000000000000",    # IDCODE.DT_MC04X
           "advanced": "454D4330344100000000000000000000"}  # IDCODE.DT_MC04A
BLOCKS = {"01": 0x20000}  # UpdateData's block table: block 01 is 128 KiB
REFUSED = "FFFF"


class Device:
    def __init__(self, grade, idcode, image):
        self.idcode = idcode or IDCODES[grade]
        self.advanced = grade == "advanced"
        self.image = image
        self.word0, self.limit = 0x0412, 0
        self.family = None
        self.ready = False
        self.block = None

    def handle(self, cmd, param, data):
        """Returns the reply (status and data) to one request."""
        if param == "start":
            self.family, self.ready = cmd, False
            self.pending0, self.pending1 = self.word0, self.limit
            return "0000"
        if cmd != self.family:
            return REFUSED
        if param.startswith("code"):
            self.ready = param[4:] == self.idcode
            return "0000" if self.ready else REFUSED
        if not self.ready:
            return REFUSED
        if param == "end":
            self.family = None
            return "0000"
        return (self.config if cmd == "f" else self.update)(param, data)

    def config(self, param, data):
        if param[:2] in ("s1", "g1") and not self.advanced:
            return REFUSED
        if param.startswith("s0"):
            self.pending0 = int(param[2:], 16)
        elif param.startswith("s1"):
            self.pending1 = int(param[2:], 16)
        elif param == "write":
            self.word0, self.limit = self.pending0, self.pending1
        elif param in ("g0", "g1"):
            value = "%04X" % (self.word0 if param == "g0" else self.limit)
            return "%04X" % len(value) + value
        else:
            return REFUSED
        return "0000"

    def update(self, param, data):
        if param[:5] == "erase" and param[5:] in BLOCKS:
            self.flash = bytearray(b"\xff" * BLOCKS[param[5:]])
        elif param[:5] == "write" and param[5:] in BLOCKS and hasattr(self, "flash"):
            self.block, self.written = param[5:], 0
        elif param.startswith("put") and self.block and self.written + len(data) <= len(self.flash):
            self.flash[self.written:self.written + len(data)] = data
            self.written += len(data)
        elif param == "close" and self.block:
            with open(self.image, "wb") as f:
                f.write(self.flash)
            self.block = None
        else:
            return REFUSED
        return "0000"


def serve(fd, device):
    buf = b""
    while True:
        chunk = os.read(fd, 4096)
        if not chunk:
            return
        buf += chunk
        while b"\r" in buf:
            head, rest = buf.split(b"\r", 1)
            cmd, _, param = head.decode("ascii", "replace").partition(":")
            data = b""
            if param.startswith("put"):
                length = int(param[3:6] or "0", 16)
                if len(rest) < length:
                    break  # wait for the rest of the data
                data, rest = rest[:length], rest[length:]
            buf = rest
            os.write(fd, (device.handle(cmd, param, data) + "\r").encode("ascii"))


def main():
    parser = argparse.ArgumentParser()
    parser.add_argument("port")
    parser.add_argument("--grade", choices=IDCODES, default="basic")
    parser.add_argument("--idcode")
    parser.add_argument("--image", default="device-image.bin")
    args = parser.parse_args()
    master, slave = pty.openpty()
    tty.setraw(slave)
    if os.path.lexists(args.port):
        os.remove(args.port)
    os.symlink(os.ttyname(slave), args.port)
    signal.signal(signal.SIGTERM, lambda *_: sys.exit(0))
    try:
        serve(master, Device(args.grade, args.idcode, args.image))
    finally:
        os.remove(args.port)


if __name__ == "__main__":
    main()

#!/usr/bin/env python3
"""Stand-in for the SPS controller, the AVR board on the serial port; not the device.

It opens a pseudo-terminal, links its slave end to PATH (default COM1 in the current folder,
the settings' default port name) and answers what Form1 and Form4 send:
  v             one line: SPS, kernel version, Max Tortefen, two free words, controller, clock, one free word
  w + 4 hex     start address; the hex digits that follow, up to a NUL byte, are stored as bytes
                from there into its EEPROM image; then O.K. (or an error line for an odd count)
  e             the stored image as hex lines
  x, h, f       start, halt, continue
  anything else one line naming what came and the state
It runs no PLC program, so it has no process image to show.
"""
import argparse
import os
import pty
import select
import signal
import sys
import tty

EEPROM = {"ATMega16": 512, "ATMega32": 1024, "ATMega644": 2048}
HEX = b"0123456789abcdefABCDEF"


class Controller:
    def __init__(self, args):
        self.args = args
        self.size = EEPROM.get(args.controller, 1024)
        self.image = bytearray(b"\xff" * self.size)
        self.state = "gestoppt"
        self.upload = None   # hex digits after 'w' while an upload runs
        self.replies = []

    def say(self, *lines):
        self.replies.append(("\r\n" + "\r\n".join(lines) + "\r\n").encode("latin-1"))

    def feed(self, chunk):
        """Takes what came in one read, answers by self.replies."""
        i = 0
        while i < len(chunk):
            if self.upload is not None:
                end = chunk.find(b"\0", i)
                part = chunk[i:] if end < 0 else chunk[i:end]
                self.upload += bytes(c for c in part if c in HEX)
                if end < 0:
                    return
                self.store()
                i = end + 1
                continue
            c = chunk[i:i + 1]
            if c == b"w":
                self.upload = b""
                i += 1
            elif len(chunk) == i + 1 and c in (b"v", b"e", b"x", b"h", b"f"):
                self.command(c)
                i += 1
            else:
                self.say("Befehl '%s' erhalten, SPS %s" % (chunk[i:].decode("latin-1"), self.state))
                return

    def command(self, c):
        if c == b"v":
            self.say("SPS %s Max Tortefen Stand-in ohne %s 16MHz Programm" % (self.args.kernel, self.args.controller))
        elif c == b"e":
            self.say(*("%04X: %s" % (adr, self.image[adr:adr + 16].hex().upper())
                       for adr in range(0, self.size, 16)))
        elif c == b"x":
            self.state = "gestartet"
            self.say("SPS gestartet")
        elif c == b"h":
            self.state = "angehalten"
            self.say("SPS angehalten")
        elif c == b"f":
            self.state = "gestartet"
            self.say("SPS fortgesetzt")

    def store(self):
        digits, self.upload = self.upload, None
        # The first four digits are the start address, the rest the bytes from there.
        adr, data = digits[:4], digits[4:]
        if len(adr) < 4 or len(data) % 2:
            self.say("Fehler: %d Ziffern empfangen" % len(digits))
            return
        data = bytes.fromhex(data.decode())
        start = int(adr, 16)
        self.image[start:start + len(data)] = data
        del self.image[self.size:]
        if self.args.image:
            with open(self.args.image, "w") as f:
                f.write(self.image.hex().upper() + "\n")
        self.say("O.K.")


def main():
    p = argparse.ArgumentParser(description=__doc__.splitlines()[0])
    p.add_argument("path", nargs="?", default="COM1", help="where the port is linked (default COM1)")
    p.add_argument("--kernel", default="V0.2", choices=["V0.1", "V0.2"])
    p.add_argument("--controller", default="ATMega32")
    p.add_argument("--image", help="file the EEPROM image is written to as hex after each upload")
    args = p.parse_args()

    master, slave = pty.openpty()
    tty.setraw(slave)
    if os.path.lexists(args.path):
        os.remove(args.path)
    os.symlink(os.ttyname(slave), args.path)
    # The slave stays open here, so the program may close and reopen the port.
    print("Stand-in controller on %s (%s)" % (args.path, os.ttyname(slave)), flush=True)
    ctl = Controller(args)
    signal.signal(signal.SIGTERM, lambda *_: sys.exit(0))
    try:
        while True:
            select.select([master], [], [])
            ctl.feed(os.read(master, 4096))
            for reply in ctl.replies:
                os.write(master, reply)
            ctl.replies = []
    except KeyboardInterrupt:
        pass
    finally:
        os.remove(args.path)


if __name__ == "__main__":
    sys.exit(main())

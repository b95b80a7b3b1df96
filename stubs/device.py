#!/usr/bin/env python3
"""Stand-in for the device: no measuring device exists on these machines, so this plays its
bootloader for the firmware update (src/Bootloader.cs) on a pseudo-terminal whose slave side
is linked to the path PORT. Prints `ready`, then one line for each command it handles, and
waits DELAY seconds (default 0) before each reply, as a device that is slow to answer does.
Usage: python3 stubs/device.py PORT [DELAY]"""
import os
import sys
import time
import tty

SOH, EOT, DLE = 0x01, 0x04, 0x10
VERSION = bytes([1, 2])


def crc16(data):
    """CRC-16 as in src/CRC.cs: polynomial 0x1021, start 0, most significant bit first."""
    crc = 0
    for b in data:
        crc ^= b << 8
        for _ in range(8):
            crc = ((crc << 1) ^ 0x1021 if crc & 0x8000 else crc << 1) & 0xFFFF
    return crc


def frame(payload):
    crc = crc16(payload)
    body = bytearray()
    for b in payload + bytes([crc >> 8, crc & 0xFF]):
        if b in (SOH, EOT, DLE):
            body.append(DLE)
        body.append(b)
    return bytes([SOH]) + bytes(body) + bytes([EOT])


def frames(fd):
    """Yields each received frame's body, unescaped, without SOH and EOT."""
    body, inside, escaped = bytearray(), False, False
    while True:
        for b in os.read(fd, 4096):
            if escaped:
                body.append(b)
                escaped = False
            elif b == SOH:
                body, inside = bytearray(), True
            elif not inside:
                continue
            elif b == DLE:
                escaped = True
            elif b == EOT:
                inside = False
                yield bytes(body)
            else:
                body.append(b)


def log(text):
    print(text, flush=True)


def serve(fd, delay):
    flash, base = {}, 0
    for body in frames(fd):
        payload = body[:-2]
        if len(body) < 3 or crc16(payload) != (body[-2] << 8 | body[-1]):
            continue
        cmd, args = payload[0], payload[1:]
        reply = bytes([cmd])
        if cmd == 0x01:
            log("version")
            reply += VERSION
        elif cmd == 0x02:
            flash.clear()
            log("erase")
        elif cmd == 0x03:
            if len(args) < 5 or len(args) != args[0] + 5 or sum(args) & 0xFF:
                continue
            address, kind, data = base + (args[1] << 8 | args[2]), args[3], args[4:-1]
            if kind == 0x04:
                base = (data[0] << 8 | data[1]) << 16
            elif kind == 0x02:
                base = (data[0] << 8 | data[1]) * 16
            elif kind == 0x00:
                for i, b in enumerate(data):
                    flash[address + i] = b
            log("program 0x%08X %d bytes" % (address, len(data)))
        elif cmd == 0x04 and len(args) >= 8:
            start, length = int.from_bytes(args[0:4], "little"), int.from_bytes(args[4:8], "little")
            crc = crc16(flash.get(a, 0xFF) for a in range(start, start + length))
            log("crc 0x%08X %d 0x%04X" % (start, length, crc))
            reply += bytes([crc & 0xFF, crc >> 8])
        elif cmd == 0x05:
            log("jump")
            continue
        else:
            continue
        time.sleep(delay)
        os.write(fd, frame(reply))


def main(port, delay):
    master, slave = os.openpty()
    tty.setraw(slave)
    if os.path.lexists(port):
        os.remove(port)
    os.symlink(os.ttyname(slave), port)
    log("ready")
    serve(master, delay)


if __name__ == "__main__":
    main(sys.argv[1], float(sys.argv[2]) if len(sys.argv) > 2 else 0)

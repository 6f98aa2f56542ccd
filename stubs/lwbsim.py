#!/usr/bin/env python3
"""lwbsim: stand-in for a system of LWB units on a serial line (this machine has no such device).

Opens a pseudo-terminal, makes it raw, links its slave at PATH and answers the line protocol of
spec/online.md section 7 (SYS, UNIT, MOD, BOX, POLL, WSYS, WUNIT, WMOD, WBOX, MON, ERRCLR, dbg) from the
state it holds: the default system of section 7, or the records of STATE-FILE (lines in reply format:
"SYS <fields>", "UNIT <id> <fields>", "MOD <id> <slot> <fields>", "BOX <id> <box> <fields>").

    python3 stubs/lwbsim.py /tmp/ttyLWB [STATE-FILE]

Control lines on stdin: "event <tag>" (an alarm, reported by the next POLL; see Form5 tags),
"level <n>", "loader" (boot-loader mode), "dump" (prints the state records), "quit".
Each request and reply is printed on stdout.
"""
import os
import select
import sys
import time
import tty

SYS_F = "pc ads loop clkMstr clkSrc fs lvlBM lvl:L ids:L".split()
UNIT_F = "type:t nos fver esver pwver smaj smid smin sder lock serial e2mask fdrthr monthr autono boxIds:L name:t".split()
MOD_F = "type chnum ver ptm pad lmt vsbp rtno:L grp:L gain:L icrt:L icgain:L bxodr:L names:T".split()
BOX_F = "type slot chnum rev pad nofdr rtno:L grp:L gain:L icrt:L icgain:L names:T".split()
WRITES = {"WSYS": (0, "clkMstr clkSrc fs lvl"), "WUNIT": (1, "lock serial e2mask fdrthr monthr autono name"),
          "WMOD": (2, "ptm pad lmt vsbp rtno grp gain icrt icgain bxodr names"),
          "WBOX": (2, "pad nofdr rtno grp gain icrt icgain names")}


def enc(s):
    return "".join(chr(b) if 0x20 < b < 0x7F and b not in b"%," else "%%%02X" % b for b in s.encode("utf-8"))


def dec(s):
    out, i = bytearray(), 0
    while i < len(s):
        if s[i] == "%":
            out.append(int(s[i + 1:i + 3], 16))
            i += 3
        else:
            out += s[i].encode("utf-8")
            i += 1
    return out.decode("utf-8")


def fmt(names, rec):
    out = []
    for f in names:
        name, _, kind = f.partition(":")
        v = rec[name]
        if kind == "L":
            out.append(",".join(map(str, v)) if v else "-")
        elif kind == "T":
            out.append("=" + ",".join(enc(x) for x in v) if v else "-")
        elif kind == "t":
            out.append("=" + enc(v))
        else:
            out.append(str(v))
    return " ".join(out)


def parse(names, toks):
    """Fields of names from toks; raises ValueError on a malformed token."""
    if len(toks) != len(names):
        raise ValueError("field count")
    rec = {}
    for f, t in zip(names, toks):
        name, _, kind = f.partition(":")
        if kind == "L":
            rec[name] = [] if t == "-" else [int(x) for x in t.split(",")]
        elif kind == "T":
            rec[name] = [] if t == "-" else [dec(x) for x in t[1:].split(",")]
        elif kind == "t":
            if not t.startswith("="):
                raise ValueError("text")
            rec[name] = dec(t[1:])
        else:
            rec[name] = int(t)
    return rec


def module(type_, chnum, **kw):
    """A module record with the list lengths LwbUnit.InitUnitConfig gives."""
    grp = 9 if type_ == 22 else chnum if type_ in (1, 2, 4, 6, 12, 13, 24) else chnum // 2 if type_ in (7, 23) else 0
    m = dict(type=type_, chnum=chnum, ver=0, ptm=0, pad=0, lmt=0, vsbp=0, rtno=[0] * chnum, grp=[0] * grp,
             gain=[72] * chnum if type_ == 1 else [255] * 4 if type_ == 22 else [],
             icrt=[0] * 18 if type_ in (6, 12, 13) else [], icgain=[0] * 18 if type_ in (6, 12, 13) else [],
             bxodr=[255] * 4 if type_ == 22 else [], names=[""] * (chnum * 2 if type_ == 13 else chnum))
    m.update(kw)
    return m


def box(type_, slot, chnum):
    return dict(type=type_, slot=slot, chnum=chnum, rev=0, pad=0, nofdr=0, rtno=[0] * 10, grp=[0] * 10,
                gain=[101] * 10, icrt=[0] * 72, icgain=[0] * 72, names=[""] * 10)


class Lwb:
    def __init__(self):
        self.sys, self.units, self.mods, self.boxes = {}, {}, {}, {}
        self.alarms, self.events = [], []
        self.level, self.mon, self.loader, self.console = None, None, False, False
        self.loading, self.records, self.image = None, 0, None   #file upload: kind ("us"/"uh"), count, (kind, records)

    def default(self):
        self.sys = dict(pc=0, ads=0, loop=0, clkMstr=0, clkSrc=0, fs=0, lvlBM=7, lvl=[30, 40, 50], ids=[0, 1])
        for uid in (0, 1):
            self.units[uid] = dict(type="LWB-16M", nos=6, fver=21, esver=0, pwver=0, smaj=3, smid=6, smin=0, sder=0,
                                   lock=0, serial=0x40, e2mask=0x7F, fdrthr=65535, monthr=65535, autono=0,
                                   boxIds=[], name=("Studio", "Stage")[uid])
            for s in range(6):
                self.mods[uid, s] = module(0, 0)
            self.mods[uid, 0] = module(1, 4)
        self.units[0]["boxIds"] = [0, 1]
        self.mods[0, 1] = module(6, 2)
        self.mods[0, 2] = module(22, 4, ptm=2, pad=2, gain=[0, 1, 255, 255])
        self.mods[0, 3] = module(23, 128)
        self.boxes[0, 0] = box(1, 2, 0x44)
        self.boxes[0, 1] = box(2, 2, 0x44)

    def load(self, path):
        with open(path, encoding="utf-8") as f:
            for line in f:
                t = line.split()
                if not t or t[0].startswith("#"):
                    continue
                if t[0] == "SYS":
                    self.sys = parse(SYS_F, t[1:])
                elif t[0] == "UNIT":
                    self.units[int(t[1])] = parse(UNIT_F, t[2:])
                elif t[0] == "MOD":
                    self.mods[int(t[1]), int(t[2])] = parse(MOD_F, t[3:])
                elif t[0] == "BOX":
                    self.boxes[int(t[1]), int(t[2])] = parse(BOX_F, t[3:])

    def dump(self):
        lines = ["SYS " + fmt(SYS_F, self.sys)]
        lines += ["UNIT %d %s" % (k, fmt(UNIT_F, v)) for k, v in sorted(self.units.items())]
        lines += ["MOD %d %d %s" % (k + (fmt(MOD_F, v),)) for k, v in sorted(self.mods.items())]
        lines += ["BOX %d %d %s" % (k + (fmt(BOX_F, v),)) for k, v in sorted(self.boxes.items())]
        lines += ["ALARM " + a for a in self.alarms]
        return "\n".join(lines)

    def record(self, verb, args):
        """The stored record a read or write names, its field list and its key arguments count."""
        if verb in ("SYS", "WSYS"):
            return self.sys, SYS_F
        key = tuple(int(a) for a in args[:1 if verb in ("UNIT", "WUNIT") else 2])
        table, names = {"UNIT": (self.units, UNIT_F), "MOD": (self.mods, MOD_F),
                        "BOX": (self.boxes, BOX_F)}[verb.lstrip("W")]
        key = key[0] if len(key) == 1 else key
        if key not in table:
            raise KeyError
        return table[key], names

    def write(self, rec, names, toks):
        kinds = dict(f.partition(":")[::2] for f in MOD_F + BOX_F + UNIT_F + SYS_F)
        new = parse([f + ":" + kinds[f] if kinds[f] else f for f in names], toks)
        for k, v in new.items():
            top = 256 if k in ("rtno", "icrt") else 65535 if k in ("fdrthr", "monthr") else 255
            if kinds[k] in ("L", "T") and len(v) != len(rec[k]):
                return False
            if kinds[k] in ("L", "") and any(x < 0 or x > top for x in (v if kinds[k] else [v])):
                return False
        rec.update(new)
        return True

    def request(self, line):
        """Bursts answering one line: the debug console's, or one protocol reply."""
        verb = line.split()[0]
        if self.console or (self.loader and verb != "SYS"):
            if not verb.isupper():
                return self.debug(line)
            self.console = False
        return [self.protocol(line) + "\r\n"]

    def protocol(self, line):
        t = line.split()
        verb = t[0]
        try:
            if verb == "SYS" and self.loader:
                self.console = True
                return "NG 16"
            if verb in ("SYS", "UNIT", "MOD", "BOX"):
                rec, names = self.record(verb, t[1:])
                return "OK " + fmt(names, rec)
            if verb in WRITES:
                nkeys, fields = WRITES[verb]
                rec, names = self.record(verb, t[1:])
                if len(t) - 1 - nkeys != len(fields.split()):
                    return "NG 1"
                if not self.write(rec, fields.split(), t[1 + nkeys:]):
                    return "NG 17"
                return "OK " + fmt(names, rec)
            if verb == "POLL":
                ev = self.events.pop(0) if self.events else "-"
                if ev != "-":
                    self.alarms.append(ev)
                lvl = "-" if self.level is None or self.mon is None else str(self.level)
                return "OK %s %s" % (lvl, ev)
            if verb == "MON":
                uid, slot, ch, on = (int(x) for x in t[1:5])
                self.record("MOD", [uid, slot])
                self.mon = (uid, slot, ch) if on else None
                return "OK"
            if verb == "ERRCLR":
                if len(t) == 1:
                    self.alarms = []
                else:
                    uid, sb = int(t[1]), int(t[2])
                    self.alarms = [a for a in self.alarms if not self.matches(a, uid, sb)]
                return "OK"
            if verb == "dbg":
                self.console = True
                return "dbg"
        except KeyError:
            return "NG 2"
        except (ValueError, IndexError):
            return "NG 1"
        return "NG 1"

    @staticmethod
    def matches(tag, uid, sb):
        f = tag.split("-")
        if f[0] == "E21":
            return int(f[1]) == uid and int(f[2]) == sb
        if f[0] == "E32":
            return int(f[1]) == uid and 20 + int(f[3]) == sb
        return False

    def units_shown(self):
        """Display ids (id+1, two digits): the PC-connected unit first, then the others ascending."""
        ids = sorted(self.units)
        pc = self.sys["pc"] if self.sys["pc"] in ids else ids[0]
        return ["%02d" % (i + 1) for i in [pc] + [i for i in ids if i != pc]]

    def debug(self, line):
        """Debug console: each line is echoed, then answered; returns the bursts to send."""
        echo = line + "\r\n"
        if line == "rc":
            return [echo + "0000 0000\r\n"]
        if line in ("us", "uh"):
            self.loading, self.records = line, 0
            return [echo + "please send %s format file.\r\n" % ("motorola-s" if line == "us" else "intel-hex")]
        if line == "monunits":
            ids = [str(int(i)) for i in self.units_shown()]
            return [echo + (ids[0] if len(ids) == 1 else ids[0] + ":" + " ".join(ids[1:])) + "\r\n"]
        if line in ("ua", "up") and self.image and self.image[0] == {"ua": "us", "up": "uh"}[line]:
            what = "rom" if line == "ua" else "fpga"
            done = "\r\nError code : OK\r\n" if line == "ua" else "programming was completed.\r\n"
            ids = self.units_shown()
            self.console = self.loader = False
            if len(ids) == 1:
                return [echo + "start to update %s.\r\n" % what, done]
            return ([echo + "my unit id is %s, and\r\nfollowing units also will be updated:\r\n%s\r\n" % (ids[0], ",".join(ids[1:]))]
                    + ["unit %s received update file completely.\r\n" % i for i in ids[1:]]
                    + ["start to update %s.\r\n" % what, done])
        return [echo]

    def upload(self, line):
        """A line while a file is being received; returns bursts, or None when the line is no record."""
        rec = line[:1] == "S" and line[1:2].isdigit() if self.loading == "us" else line[:1] == ":"
        if not rec:
            self.loading = None
            return None
        self.records += 1
        if (self.loading == "us" and line[:2] in ("S7", "S8", "S9")) or line.upper() == ":00000001FF":
            print("lwbsim: received %d records (%s)" % (self.records, self.loading), flush=True)
            self.image, self.loading = (self.loading, self.records), None
            return ["\r\nloading file was completed.\r\nplease type '%s'[Ent] for updating.\r\n"
                    % ("ua" if self.image[0] == "us" else "up")]
        return []


def main():
    if len(sys.argv) < 2:
        sys.exit(__doc__)
    lwb = Lwb()
    if len(sys.argv) > 2:
        lwb.load(sys.argv[2])
    else:
        lwb.default()
    master, slave = os.openpty()
    tty.setraw(slave)
    path = sys.argv[1]
    if os.path.lexists(path):
        os.remove(path)
    os.symlink(os.ttyname(slave), path)
    print("lwbsim: listening on %s (%s)" % (path, os.ttyname(slave)), flush=True)
    buf = ctl = b""
    try:
        while True:
            r, _, _ = select.select([master, sys.stdin], [], [], 0.3 if lwb.loading else None)
            if sys.stdin in r:
                data = os.read(sys.stdin.fileno(), 4096)
                if not data:
                    break
                ctl += data
                *cmds, ctl = ctl.split(b"\n")
                for c in (c.decode().split() for c in cmds):
                    if not c:
                        continue
                    if c[0] == "quit":
                        return
                    if c[0] == "event":
                        lwb.events.append(c[1])
                    elif c[0] == "level":
                        lwb.level = int(c[1])
                    elif c[0] == "loader":
                        lwb.loader = True
                    elif c[0] == "dump":
                        print(lwb.dump(), flush=True)
            if master in r:
                buf += os.read(master, 4096)
            elif lwb.loading and buf and not r:
                buf += b"\n"   #300 ms without data: a last record without line end
            while True:
                cut = min((i for i in (buf.find(b"\r"), buf.find(b"\n")) if i >= 0), default=-1)
                if cut < 0:
                    break
                line, buf = buf[:cut].decode("latin-1").strip(), buf[cut + 1:]
                if not line:
                    continue
                bursts = lwb.upload(line) if lwb.loading else None
                if bursts is None:
                    bursts = lwb.request(line)
                    print("> %s\n< %s" % (line, "".join(bursts).strip()), flush=True)
                for k, b in enumerate(bursts):
                    if k:
                        time.sleep(1.5)   #ua/up transcript: a unit's line per 1 s tick of Form9's timFirm
                    os.write(master, b.encode("latin-1"))
    finally:
        os.remove(path)


if __name__ == "__main__":
    main()

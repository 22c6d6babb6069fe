#!/usr/bin/env python3
"""Write placeholder XACT audio files (AoS.xgs, and an .xwb + .xsb per bank) into Content/Audio/.

Every cue plays a short silent 16-bit mono PCM wave. The layouts follow what MonoGame 3.8.3's
readers (MonoGame.Framework/Audio/Xact/*.cs) accept: settings "XGSF" format 42, sound bank
"SDBK" 43, wave bank "WBND" 44. The plainest form is used: one wave per wave bank, and every
cue is a simple cue holding a simple sound that plays wave 0 of its bank's wave bank.
Usage: python3 tools/make_xact.py [output folder]   (default: Content/Audio next to tools/)
"""
import os
import struct
import sys

# The cue names the game's code asks each sound bank for (src/*.cs: SoundBank_X.PlayCue/GetCue,
# Play_Environment_Sound, Play_Enemies_Sound and Play_Weapons_Sound, and the music tracks that
# Set_Music and Set_Music_ToMenu pick). Spelling is the code's own ("Pirahna").
BANKS = {
    "Ambience": ["Desert Wind", "Jungle Rain", "Under Water"],
    "Environment": ["Water Splash", "Opening Door", "Switch On", "Switch Off",
                    "Spike Collision", "Spike Thrust"],
    "Items": ["Coins", "Gun Pick Up", "Explosive Pick Up", "Tomato Juice", "Gem"],
    "Menu": ["Menu Exit", "Menu Cursor Hi", "Menu Cursor Low", "Menu Select",
             "Stat Count complete", "BRIVEVO"],
    "Music": ["Title", "Grass", "Grass 2", "Ice", "Ice 2", "Desert", "Desert 2", "Jungle",
              "Jungle 2", "Boss", "Game Over", "End Of Level"],
    "Player": ["Death", "Damage", "Jump", "Double Jump", "Hit Ceiling", "Footsteps"],
    "Weapons": ["Flamethrower", "Out of Ammo", "GunShot", "TNT", "Grenade Throw",
                "Grenade Bounce", "Explosion"],
    "Enemies": ["Enemy Splat", "Snail", "Bear", "Bird", "Caterpillar", "Spider",
                "Boss Spider Web", "Boss Spider Descent", "Boss Spider Hiss", "Eel Bubbles",
                "Jellyfish", "Pirahna", "Small Bee", "Big Bee", "Scorpion Scuttle", "Spike Ball",
                "Snake", "ET footstep"],
}

# Categories: (name, background music). Index 1 ("Default") holds every sound but music.
CATEGORIES = [("Global", False), ("Default", False), ("Music", True)]

# Variables: (name, instance (per cue) rather than global, initial, min, max). All public.
VARIABLES = [
    ("Distance", True, 0.0, 0.0, 3.4e38),  # the code stores a 0..1 volume in it
    ("Boss Damage", True, 0.0, 0.0, 1.0),
    ("Water Filter", False, 0.0, 0.0, 1.0),
]

RATE = 22050            # samples per second
SAMPLES = RATE * 3 // 10  # 0.3 s of silence
NONE = 0xFFFFFFFF        # "no such table" offset
VOLUME_0DB = 0xB4        # XACT volume byte for 0 dB (linear 1.0)


def header(magic, fmt):
    # magic, tool version, format version, crc (not checked by MonoGame), 8-byte time, platform 1
    return magic + struct.pack("<HHHQB", 1, fmt, 0, 0, 1)


def name64(name):
    data = name.encode("ascii")
    assert len(data) < 64
    return data.ljust(64, b"\0")


def make_xgs():
    names_cat = b"".join(n.encode("ascii") + b"\0" for n, _ in CATEGORIES)
    names_var = b"".join(v[0].encode("ascii") + b"\0" for v in VARIABLES)
    cats = b""
    for i, (name, music) in enumerate(CATEGORIES):
        parent = 0xFFFF if i == 0 else 0
        visibility = 0x2 | (0x1 if music else 0)  # public, background music
        # max instances 0xFF (no limit), fade in/out ms, instance flags, parent, volume, visibility
        cats += struct.pack("<BHHBHBB", 0xFF, 0, 0, 0, parent, VOLUME_0DB, visibility)
    variables = b""
    for name, instance, init, lo, hi in VARIABLES:
        flags = 0x1 | (0x4 if instance else 0)  # public; 0x4 = cue instance (else global)
        variables += struct.pack("<Bfff", flags, init, lo, hi)
    head_len = 77
    cats_off = head_len
    vars_off = cats_off + len(cats)
    cat_names_off = vars_off + len(variables)
    var_names_off = cat_names_off + len(names_cat)
    head = header(b"XGSF", 42)
    head += struct.pack("<HHHHHHH", len(CATEGORIES), len(VARIABLES), 0, 0, 0, 0, 0)
    head += struct.pack("<11I", cats_off, vars_off, NONE, NONE, NONE, NONE,
                        cat_names_off, var_names_off, NONE, NONE, NONE)
    assert len(head) == head_len
    return head + cats + variables + names_cat + names_var


def make_xwb(bank):
    data = bytes(SAMPLES * 2)  # 16-bit mono silence
    # mini format: codec PCM=0 (2 bits), channels (3), rate (18), block align (8), 16-bit (1)
    fmt = 0 | (1 << 2) | (RATE << 5) | (2 << 23) | (1 << 31)
    bankdata = struct.pack("<II", 0, 1) + name64(bank)  # flags 0 = in-memory bank, 1 entry
    bankdata += struct.pack("<IIIIQ", 24, 0, 4, 0, 0)  # meta size, name size, align, compact, time
    meta = struct.pack("<IIIIII", SAMPLES << 4, fmt, 0, len(data), 0, 0)
    head_len = 52
    bank_off = head_len
    meta_off = bank_off + len(bankdata)
    data_off = meta_off + len(meta)  # play region right after the entry (no 2048 padding)
    segments = [(bank_off, len(bankdata)), (meta_off, len(meta)), (0, 0), (0, 0),
                (data_off, len(data))]
    out = b"WBND" + struct.pack("<II", 44, 44)
    for off, length in segments:
        out += struct.pack("<II", off, length)
    out += bankdata + meta
    assert len(out) == data_off
    return out + data


def make_xsb(bank, cues):
    category = 2 if bank == "Music" else 1
    head_len = 74 + 64
    wavebanks_off = head_len
    cues_off = wavebanks_off + 64
    sounds_off = cues_off + 5 * len(cues)
    # Simple sound: flags 0 (not complex, no RPC/DSP), category, volume, pitch, priority,
    # filter, track 0, wave bank 0 (the bank's one entry in the wave bank name table).
    sound = struct.pack("<BHBhBHHB", 0, category, VOLUME_0DB, 0, 0, 0, 0, 0)
    names_off = sounds_off + len(sound)
    names = b"".join(c.encode("ascii") + b"\0" for c in cues)
    simple = b"".join(struct.pack("<BI", 0, sounds_off) for _ in cues)  # all share one sound
    head = header(b"SDBK", 43)
    # simple cues, complex cues, ?, total cues, wave banks, sounds, cue name table length, ?
    head += struct.pack("<HHHHBHHH", len(cues), 0, 0, len(cues), 1, 1, len(names), 0)
    # simple cues, complex cues, cue names, ?, variations, ?, wave bank names, cue name hash
    # table, hash values, sounds. MonoGame takes cue names from the name table in order
    # (simple cues first) and never reads the hash tables, so none are written.
    head += struct.pack("<10I", cues_off, NONE, names_off, NONE, NONE, NONE,
                        wavebanks_off, NONE, NONE, sounds_off)
    head += name64(bank)  # the sound bank's own name
    assert len(head) == head_len
    # The wave bank is found by the name written inside its .xwb (see make_xwb).
    return head + name64(bank) + simple + sound + names


def main():
    here = os.path.dirname(os.path.abspath(__file__))
    out = sys.argv[1] if len(sys.argv) > 1 else os.path.join(here, "..", "Content", "Audio")
    os.makedirs(out, exist_ok=True)
    files = {"AoS.xgs": make_xgs()}
    for bank, cues in BANKS.items():
        assert len(set(cues)) == len(cues), bank
        files[bank + ".xwb"] = make_xwb(bank)
        files[bank + ".xsb"] = make_xsb(bank, cues)
    for name, data in files.items():
        with open(os.path.join(out, name), "wb") as f:
            f.write(data)
        print("%-16s %6d bytes" % (name, len(data)))


if __name__ == "__main__":
    main()

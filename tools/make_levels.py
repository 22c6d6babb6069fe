#!/usr/bin/env python3
"""Writes Content/LevelData/Level_N.map and BlockData_N.map for N = 1..16, then checks them.

Level_N.map     199 x 199 little-endian Int64, y outer, x inner (MapData.Load_LevelData):
                cell = Fo | Ba<<8 | Co<<16 | Peep<<24 | Sw<<32 | Sy<<40 | Sx<<48, each an
                unsigned byte (the getters mask with 0xFF). Cell (0,0) Sx/Sy = player start
                block, cell (1,0) Sx = texture set (0..3 -> 10..13), Sy = weather (0 rain,
                1 snow, 2 dust).
BlockData_N.map 299 x 64 little-endian Int32, block type outer (MapData.Load_BlockData):
                a pixel of column x is solid when its row inside the block is >= the value,
                so 0 is a full block and 64 a passable one (MapData.GetBlock_Fo).
Usage: python3 tools/make_levels.py [--check] [--show N]
"""
import os
import struct
import sys
from collections import deque

OUT = os.path.join(os.path.dirname(os.path.abspath(__file__)), '..', 'Content', 'LevelData')
N, TYPES, COLS = 199, 299, 64
LEVEL_BYTES, BLOCK_BYTES = N * N * 8, TYPES * COLS * 4

GROUND, DIRT = 2, 18          # ordinary full blocks (art unknown: no textures in the repo)
DOOR, SWITCH, SPIKE, EXIT = 33, 34, 65, 89
PASSABLE = (0, 34, 35, 65, 89)  # tiles the player code tests from inside its body
SURFACE, WATER = 49, 50         # Ba: the player swims in both, fish/jellyfish need 50
COIN, FUEL, TNT, GRENADE, FLAMEGUN, ENERGY = 1, 16, 17, 18, 19, 32
GEMS = (48, 64, 80, 96, 112)
WET = (3, 24, 25, 26)           # peeps that only move where Ba == 50
SXSY = (31, 32, 40, 41, 42)     # peeps that take direction * distance (blocks) from SxSy

TOP, G, BOTTOM = 1, 13, 17      # ceiling row, first ground row, last ground row
A = G - 1                       # the air row on the ground: feet stand at G*64-1
START = (3, A)
DOOR_X, SWITCH_X = 60, 57

T, GR, FG, F, E = TNT, GRENADE, FLAMEGUN, FUEL, ENERGY
SUPPLIES = {  # boss: (first column, what the floor row holds from there)
    50: [(63, [E, FG, T, T, T, T, T, GR]), (83, [GR, GR, T, T, T, T, F, E])],
    51: [(63, [E, E, FG, T, T, T, T, T, GR]), (88, [GR, T, T, T, T, T, F, E, E])],
    52: [(63, [E, FG] + [T] * 6), (87, [T] * 14)],
    53: [(63, [E, FG, T, T, T]), (77, [T, T, T, GR, E]), (91, [T, T, T, GR, F]),
         (105, [T, T, T, GR, GR, E])],
}
# Hit points, and the damage a TNT did to each boss in the boss tests' fights (tests/GameHarness.cs
# FightBosses, which throws TNT first): the hit points over the TNT used, 4 fights each. The check
# wants the arena's TNT worth twice the hit points; grenades, fuel and energy come on top.
BOSS_HP_TNT = {50: (3500, 850), 51: (5000, 1250), 52: (5000, 600), 53: (3 * 2000, 1000)}

WORLDS = [  # texture set, weather, ground walkers, fliers, stationary suns, water peeps, decor, boss
    dict(ts=0, wx=0, walk=[1, 2, 6], fly=[4, 5], high=[], wet=[3], deco=[], boss=50, w=92),
    dict(ts=1, wx=1, walk=[8, 9], fly=[], high=[12], wet=[], deco=[], boss=51, w=97),
    dict(ts=2, wx=2, walk=[13, 14], fly=[], high=[18], wet=[], deco=[], boss=52, w=102),
    dict(ts=3, wx=0, walk=[19, 20], fly=[], high=[], wet=[24, 25, 26], deco=[27], boss=53, w=113),
]


class Level:
    F = ('fo', 'ba', 'co', 'pe', 'sw', 'sy', 'sx')  # byte 0..6 of a cell

    def __init__(self):
        for f in self.F:
            setattr(self, f, [[0] * N for _ in range(N)])

    def set(self, x, y, **kw):
        for k, v in kw.items():
            assert 0 < x < N - 1 or y == 0, (x, y)
            assert 0 <= v < 128, (k, v)
            grid = getattr(self, k)
            assert k in ('fo', 'ba') or grid[y][x] == 0, ('cell used twice', x, y, k)
            grid[y][x] = v

    def box(self, x0, x1, y0, y1, fo=GROUND):
        for y in range(y0, y1 + 1):
            for x in range(x0, x1 + 1):
                self.fo[y][x] = fo

    def value(self, x, y):
        return sum(getattr(self, f)[y][x] << (8 * i) for i, f in enumerate(self.F))

    def pack(self):
        return struct.pack('<%dq' % (N * N), *(self.value(x, y) for y in range(N) for x in range(N)))

    @classmethod
    def unpack(cls, data):
        lv, vals = cls(), struct.unpack('<%dq' % (N * N), data)
        for i, v in enumerate(vals):
            y, x = divmod(i, N)
            for j, f in enumerate(cls.F):
                getattr(lv, f)[y][x] = (v >> (8 * j)) & 0xFF
        return lv


def pool(L, x0, x1, depth=3):
    """Water pit in the ground, floor at G+depth, with 1-block stairs at both ends."""
    for x in range(x0, x1 + 1):
        for y in range(G, G + depth):
            edge = min(x - x0, x1 - x)          # 0 at the walls, 1 next to them
            L.fo[y][x] = GROUND if y - G > edge else 0
            if L.fo[y][x] == 0:
                L.ba[y][x] = SURFACE if y == G else WATER


def build(n):
    w, boss, k = WORLDS[(n - 1) // 4], n % 4 == 0, (n - 1) % 4
    W = w['w'] if boss else 80
    L = Level()
    L.set(0, 0, sx=START[0], sy=START[1])
    L.set(1, 0, sx=w['ts'], sy=w['wx'])
    L.box(1, W, TOP, TOP)                        # ceiling, walls, ground
    L.box(1, 1, TOP, BOTTOM)
    L.box(W, W, TOP, BOTTOM)
    L.box(1, W, G, G)
    L.box(1, W, G + 1, BOTTOM, DIRT)
    L.box(10, 12, A, A)                          # 1-block step
    L.box(13, 14, A - 1, A)                      # 2-block step
    L.box(15, 19, A - 2, A - 2)                  # platform, walk under it
    pool(L, 24, 31)
    L.box(DOOR_X, DOOR_X, TOP, A - 1)            # wall down to the door
    L.set(DOOR_X, A, fo=DOOR, sw=1)              # shut while Sw > 0
    L.set(SWITCH_X, A, fo=SWITCH, sx=DOOR_X, sy=A)
    L.set(35, A, fo=SPIKE)

    coins = [(4, A), (5, A), (6, A), (10, A - 1), (11, A - 1), (12, A - 1), (16, A - 3),
             (18, A - 3), (26, G + 2), (29, G + 2), (35, A - 2), (50, A), (51, A), (52, A)]
    for x, y in coins:                           # on the steps, platform, pool floor, over the spike
        L.set(x, y, co=COIN)
    for x, y, c in ((8, A, FUEL), (19, A - 3, FLAMEGUN), (21, A, TNT), (22, A, GRENADE),
                    (37, A, ENERGY)):
        L.set(x, y, co=c)
    for gem, (x, y) in zip(GEMS, ((17, A - 3), (33, A), (44, A), (54, A), (62, A))):
        L.set(x, y, co=gem)                      # each gem also moves the restore point

    walk = w['walk'][k % len(w['walk']):] + w['walk'][:k % len(w['walk'])]
    slots = [(40, A), (47, A)] + ([] if boss else [(66, A), (74, A)])
    for i, (x, y) in enumerate(slots):
        L.set(x, y, pe=walk[i % len(walk)])
    for i, (x, y) in enumerate([(50, 7)] + ([] if boss else [(70, 6)])):
        if w['fly']:
            L.set(x, y, pe=w['fly'][(i + k) % len(w['fly'])])
    for x in [52] + ([] if boss else [68]):      # suns stay put and cannot be killed: 2 blocks
        if w['high']:                            # up they only hurt a player who jumps
            L.set(x, A - 2, pe=w['high'][0])
    for i, (x, y) in enumerate(((28, G + 2), (27, G + 1))):
        if w['wet']:
            L.set(x, y, pe=w['wet'][(i + k) % len(w['wet'])])
    for x in (23, 58):
        if w['deco']:
            L.set(x, A, pe=w['deco'][0])
    if w['ts'] == 1:                             # ice: moving block, falling block, skull
        L.set(20, A - 2, pe=31 + k % 2, sx=3, sy=0)  # rides 3 blocks right of the platform
        L.set(48, A - 2, pe=40, sx=0, sy=2)      # 128 px block, top 3 blocks up, falls to floor
        L.set(38 if boss else 72, A, pe=41 + k % 2, sx=4, sy=0)  # on the floor, 4*64 frames
    if n == 1:                                   # button hints: A (jump) and Y (switch)
        L.set(9, A - 2, pe=45)
        L.set(SWITCH_X, A - 2, pe=48)

    if not boss:
        L.box(70, 70, A, A)
        for x in (64, 65, 66, 67, 75, 76):
            L.set(x, A, co=COIN)
        L.set(77, A, fo=EXIT)
    else:
        arena(L, w['boss'], W)
    return L


def arena(L, boss, W):
    """Boss room behind the door, fought from its floor row; the exit appears at the restore
    point (last gem, col 62). Each boss keeps its middle further above the player's feet than
    its hit box reaches down, and within reach of the flames of TNT dropped under it."""
    if boss == 50:                               # bee: middle 175 over any block, box 132 down
        L.set(77, 6, pe=boss)
    elif boss == 51:                             # ice: bobs 640 +- 24 (box 128 down) and glides
        L.set(79, 9, pe=boss)                    # within 512 of its cell's middle
    elif boss == 52:                             # spider: drops to x = 71*64 + 0/300/600/900 on
        L.box(61, W - 1, 10, 10)                 # a shelf, middle 105 over it (box 256 down)
        L.set(71, 6, pe=boss)
    else:                                        # three sea snakes in a basin over the floor
        L.box(63, W - 1, 7, 11)
        for x in range(64, W):
            for y in range(7, 11):
                L.fo[y][x], L.ba[y][x] = 0, SURFACE if y == 7 else WATER
        for x in (76, 90, 104):                  # swim x in [x*64-480, x*64+20], y 710 (box
            L.set(x, 10, pe=boss)                # 100 down)
    for x0, items in SUPPLIES[boss]:             # caches the fight comes back to
        for i, c in enumerate(items):
            L.set(x0 + i, A, co=c)


def block_data():
    return [[64 if t in PASSABLE else 0 for _ in range(COLS)] for t in range(TYPES)]


def write():
    os.makedirs(OUT, exist_ok=True)
    bd = struct.pack('<%di' % (TYPES * COLS), *(v for row in block_data() for v in row))
    for n in range(1, 17):
        with open(os.path.join(OUT, 'Level_%d.map' % n), 'wb') as f:
            f.write(build(n).pack())
        with open(os.path.join(OUT, 'BlockData_%d.map' % n), 'wb') as f:
            f.write(bd)


def reach(L, door_open):
    """Cells a player can occupy: walk, fall, jump 2 blocks, drift 3 blocks in the air."""
    def air(x, y):
        return L.fo[y][x] in PASSABLE or (L.fo[y][x] == DOOR and (door_open or L.sw[y][x] == 0))
    seen, q = set(), deque([(L.sx[0][0], L.sy[0][0], 3)])
    while q:
        x, y, k = q.popleft()
        if (x, y, k) in seen or not (0 < x < N - 1 and 0 < y < N - 1) or not air(x, y):
            continue
        seen.add((x, y, k))
        if not air(x, y + 1):
            q.extend([(x - 1, y, 3), (x + 1, y, 3), (x, y - 1, 3)])
            if air(x, y - 1):
                q.append((x, y - 2, 3))
        else:
            q.append((x, y + 1, k))
            if k:
                q.extend([(x + d, y + e, k - 1) for d in (-1, 1) for e in (0, 1)])
    return {(x, y) for x, y, _ in seen}


def check():
    bd = open(os.path.join(OUT, 'BlockData_1.map'), 'rb').read()
    assert len(bd) == BLOCK_BYTES
    vals = struct.unpack('<%di' % (TYPES * COLS), bd)
    assert all(vals[t * COLS + x] == (64 if t in PASSABLE else 0) for t in range(TYPES) for x in (0, 63))
    for n in range(1, 17):
        data = open(os.path.join(OUT, 'Level_%d.map' % n), 'rb').read()
        assert len(data) == LEVEL_BYTES, n
        assert open(os.path.join(OUT, 'BlockData_%d.map' % n), 'rb').read() == bd, n
        L, w, boss = Level.unpack(data), WORLDS[(n - 1) // 4], n % 4 == 0
        assert (L.sx[0][1], L.sy[0][1]) == (w['ts'], w['wx']), n
        cells = [(x, y) for y in range(1, N) for x in range(1, N)]
        co = [(x, y) for x, y in cells if L.co[y][x]]
        pe = [(x, y) for x, y in cells if L.pe[y][x]]
        assert all(L.fo[y][x] == 0 and L.sx[y][x] == L.sy[y][x] == 0 for x, y in co), n
        assert all(L.fo[y][x] == 0 for x, y in pe), n
        assert sorted(L.co[y][x] for x, y in co if L.co[y][x] >= 48) == list(GEMS), n
        assert sum(L.co[y][x] == COIN for x, y in co) >= 10, n
        assert all(L.ba[y][x] == WATER for x, y in pe if L.pe[y][x] in WET), n
        assert all(L.sx[y][x] or L.sy[y][x] for x, y in pe if L.pe[y][x] in SXSY), n
        assert all(L.fo[N - 1][x] == 0 for x in range(N)) and all(L.fo[0][x] == 0 for x in range(N))
        sw = [(x, y) for x, y in cells if L.fo[y][x] == SWITCH]
        assert len(sw) == 1, n
        tx, ty = L.sx[sw[0][1]][sw[0][0]], L.sy[sw[0][1]][sw[0][0]]
        assert L.fo[ty][tx] == DOOR and L.sw[ty][tx] == 1, n
        exits = [(x, y) for x, y in cells if L.fo[y][x] == EXIT]
        bosses = [L.pe[y][x] for x, y in pe if L.pe[y][x] >= 50]
        shut, open_ = reach(L, False), reach(L, True)
        assert START in shut and sw[0] in shut, n
        assert set(co) <= open_ and (tx + 1, ty) in open_ and (tx + 1, ty) not in shut, n
        if boss:
            assert not exits and bosses == [w['boss']] * (3 if w['boss'] == 53 else 1), n
            hp, tnt = BOSS_HP_TNT[w['boss']]
            assert [L.co[A][x] for x in range(DOOR_X, N)].count(TNT) * tnt >= 2 * hp, n
        else:
            assert len(exits) == 1 and exits[0] in open_ and not bosses, n
    print('ok: 16 levels, %d + %d bytes each' % (LEVEL_BYTES, BLOCK_BYTES))


def show(n):
    L = Level.unpack(open(os.path.join(OUT, 'Level_%d.map' % n), 'rb').read())
    sym = {COIN: 'c', FUEL: 'f', TNT: 't', GRENADE: 'g', FLAMEGUN: 'F', ENERGY: '+'}
    w = max(x for x in range(N) if L.fo[TOP][x]) + 1
    for y in range(TOP, BOTTOM + 1):
        row = ''
        for x in range(w):
            fo, ba, co, pe = L.fo[y][x], L.ba[y][x], L.co[y][x], L.pe[y][x]
            ch = {DOOR: 'D', SWITCH: 'S', SPIKE: '^', EXIT: 'E'}.get(fo, '#' if fo else
                                                                      '~' if ba else ' ')
            if co:
                ch = sym.get(co, '*')
            if pe:
                ch = 'B' if pe >= 50 else 'h' if pe >= 45 else 'm' if pe in SXSY else 'e'
            if (x, y) == (L.sx[0][0], L.sy[0][0]):
                ch = 'P'
            row += ch
        print('%2d %s' % (y, row))


if __name__ == '__main__':
    if '--show' in sys.argv:
        show(int(sys.argv[sys.argv.index('--show') + 1]))
    else:
        if '--check' not in sys.argv:
            write()
        check()

// Stand-in for the game server's table socket (port 3001): the draw game's round loop, bets and
// results. Each joined room runs rounds of ROUND seconds aligned to the clock: "betting", then
// "stopbetting" for its last LOCK seconds; at its end a number is drawn for each of the 100
// contests and the tickets of that draw are settled; the next round starts in "result" for RESULT
// seconds. Every socket in a room gets a tableMessage each second.
//
// Kept in server.state for the other modules (hist reads and updates these):
//   server.state.tickets: [ {
//       handId,            // ticket id (string); an advance ticket's is "<main handId>-<n>"
//       associateHandId,   // the main handId of the submit that made it (its own when not advance)
//       userId, roomId,    // roomId = the roulleteRoomId sent with the bet
//       betData,           // { "0": [ { "<betNumber>": amount }, ... ] } as the client sent it
//       totalBet,          // the amounts summed; taken from the user's totalWallet at submit
//       multiplier,        // "H" or the low multiplier, as sent
//       dateTime,          // when it was bought (ms since 1970)
//       slotStartTime, slotEndTime,   // the draw it plays in (ms since 1970)
//       isAdvance,         // true for the chosen future slots of an advance draw
//       winAmount,         // null until drawn; a bet on its contest's drawn number wins amount * PAYOUT
//       winningNumber      // once drawn: the drawn numbers of its contests, comma separated
//   } ]                    // hist adds claimed, and removes a cancelled ticket
//   server.state.results: [ { roomId, slotStartTime, slotEndTime, numbers } ]
//       oldest first; numbers[c] is contest c's drawn number as 4 digits "CCNN" (contest, cell
//       00-99), so bet number b (1-10000, as the client sends it) wins when b - 1 == CCNN.
// Settings (data.json settings.win100, optional): { roundSeconds, lockSeconds, resultSeconds }.
// The advance draw's settings.slotStartTime is kept at today's date, at its own time of day.

const PAYOUT = 100;

module.exports = function (server) {
    const settings = (server.data.settings && server.data.settings.win100) || {};
    const ROUND = settings.roundSeconds || 10;
    const LOCK = settings.lockSeconds || 2;
    const RESULT = settings.resultSeconds || 2;
    const io = server.io[3001];
    const state = server.state;
    state.tickets = state.tickets || [];
    state.results = state.results || [];
    const rooms = {};   // roomId -> { lastRound }
    let ticketCount = 0;

    const pad = n => String(n).padStart(2, '0');
    const format = ms => {
        const d = new Date(ms);
        return d.getFullYear() + '-' + pad(d.getMonth() + 1) + '-' + pad(d.getDate()) + ' '
            + pad(d.getHours()) + ':' + pad(d.getMinutes()) + ':' + pad(d.getSeconds());
    };
    const parse = text => new Date(String(text).replace(' ', 'T')).getTime();
    const roundOf = ms => Math.floor(ms / (ROUND * 1000));
    const startOf = round => round * ROUND * 1000;
    const payloadOf = p => (typeof p === 'string' ? JSON.parse(p || '{}') : (p || {}));
    const sameRoom = (a, b) => String(a) === String(b);

    /** The user of a socket: the token or user id in the payload or the handshake. */
    function userOf(socket, payload) {
        const auth = socket.handshake.auth || {};
        const query = socket.handshake.query || {};
        const header = (socket.handshake.headers.authorization || '').replace('Bearer ', '');
        const token = payload.token || auth.token || query.token || header;
        const byToken = token ? server.userByToken(token) : null;
        const id = payload.userId || payload.playerId || auth.userId || query.userId;
        return byToken || (id !== undefined ? server.data.users.find(u => String(u.userId) === String(id) || String(u.playerId) === String(id)) : null) || null;
    }

    function gameState(now) {
        const remaining = Math.ceil((startOf(roundOf(now) + 1) - now) / 1000);
        const elapsed = ROUND - remaining;
        const name = remaining <= LOCK ? 'stopbetting' : (elapsed < RESULT && state.results.length > 0 ? 'result' : 'betting');
        return { name, remaining };
    }

    /** The user's tickets in the room for the draw ending at slotEnd, as betArray lists them. */
    function betArray(user, roomId, slotEnd) {
        return state.tickets.filter(t => t.userId === user.userId && sameRoom(t.roomId, roomId) && t.winAmount === null && t.slotEndTime === slotEnd)
            .map(t => ({ handId: t.handId, dateTime: format(t.dateTime), totalBet: t.totalBet, betData: t.betData, multiplier: t.multiplier }));
    }

    function tableData(socket, now) {
        const round = roundOf(now);
        const current = gameState(now);
        const data = {
            currentDateTime: format(now),
            gameState: { state: current.name },
            time: { remainingTime: current.remaining, totalTime: ROUND },
            roomDetails: { roulleteRoomId: socket.data.roomId, currentSlot: { startSlotTime: format(startOf(round)), endSlotTime: format(startOf(round + 1)) } }
        };
        const last = state.results.filter(r => sameRoom(r.roomId, socket.data.roomId)).pop();
        if (last) {
            data.resultHistory = last.numbers;
        }
        if (socket.data.user) {
            data.playerObj = { roulleteRoomId: socket.data.roomId, betArray: betArray(socket.data.user, socket.data.roomId, startOf(round + 1)) };
        }
        return data;
    }

    /** Draws the 100 contests of a round that ended and settles the tickets it plays. */
    function draw(roomId, round) {
        const numbers = [];
        for (let contest = 0; contest < 100; contest++) {
            numbers.push(String(contest * 100 + Math.floor(Math.random() * 100)).padStart(4, '0'));
        }
        state.results.push({ roomId, slotStartTime: startOf(round), slotEndTime: startOf(round + 1), numbers });
        for (const ticket of state.tickets) {
            if (ticket.winAmount !== null || !sameRoom(ticket.roomId, roomId) || ticket.slotEndTime > startOf(round + 1)) {
                continue;
            }
            let win = 0;
            const contests = [];
            for (const entry of ticket.betData['0'] || []) {
                for (const [betNumber, amount] of Object.entries(entry)) {
                    const contest = Math.floor((Number(betNumber) - 1) / 100);
                    if (!contests.includes(contest)) {
                        contests.push(contest);
                    }
                    if (Number(numbers[contest]) === Number(betNumber) - 1) {
                        win += Number(amount) * PAYOUT;
                    }
                }
            }
            ticket.winAmount = win;
            ticket.winningNumber = contests.map(c => numbers[c]).join(',');
        }
    }

    function tick() {
        const now = Date.now();
        if (server.data.settings && server.data.settings.slotStartTime) {
            server.data.settings.slotStartTime = format(now).slice(0, 10) + 'T' + server.data.settings.slotStartTime.slice(-8);
        }
        for (const roomId of Object.keys(rooms)) {
            const round = roundOf(now);
            for (let ended = rooms[roomId].lastRound; ended < round; ended++) {
                draw(roomId, ended);
            }
            rooms[roomId].lastRound = round;
        }
        for (const socket of io.of('/').sockets.values()) {
            if (socket.data.roomId !== undefined && socket.data.lastSecond !== Math.floor(now / 1000)) {
                socket.data.lastSecond = Math.floor(now / 1000);
                socket.emit('tableMessage', { roulleteRoomId: socket.data.roomId, success: 1, data: tableData(socket, now) });
            }
        }
    }
    setInterval(tick, 200).unref();
    // The first tick runs at once, so settings fetched right after the start have today's slots.
    tick();

    function join(socket, payload, replyEvent) {
        const roomId = payload.roulleteRoomId !== undefined ? payload.roulleteRoomId : payload.roomId;
        socket.data.user = userOf(socket, payload);
        socket.data.roomId = roomId;
        socket.data.lastSecond = undefined;
        rooms[roomId] = rooms[roomId] || { lastRound: roundOf(Date.now()) };
        socket.join('room_' + roomId);
        socket.emit(replyEvent, { success: 1, message: 'Joined', roulleteRoomId: roomId });
    }

    function submitBet(socket, payload) {
        const user = socket.data.user || userOf(socket, payload);
        const now = Date.now();
        const roomId = payload.roulleteRoomId;
        const betData = payload.bets || {};
        const totalBet = (betData['0'] || []).reduce((sum, entry) => sum + Object.values(entry).reduce((a, b) => a + Number(b), 0), 0);
        const slots = payload.advanceBetSlots || [];
        const cost = totalBet * Math.max(slots.length, 1);
        if (!user) {
            return { success: 0, message: 'Unknown user, please login again' };
        }
        if (roomId === undefined || !sameRoom(roomId, socket.data.roomId)) {
            return { success: 0, message: 'Join the room before betting' };
        }
        if (totalBet <= 0) {
            return { success: 0, message: 'No bet found' };
        }
        if (slots.length === 0 && gameState(now).name !== 'betting') {
            return { success: 0, message: 'Betting is closed for this draw' };
        }
        if (Number(user.totalWallet) < cost) {
            return { success: 0, message: 'Insufficient balance' };
        }
        user.totalWallet = Number(user.totalWallet) - cost;
        ticketCount++;
        const handId = String(now).slice(-8) + String(ticketCount).padStart(4, '0');
        const multiplier = String(payload.multiplier);
        const made = slots.length === 0
            ? [{ handId, isAdvance: false, slotStartTime: startOf(roundOf(now)), slotEndTime: startOf(roundOf(now) + 1) }]
            : slots.map((s, i) => ({ handId: handId + '-' + (i + 1), isAdvance: true, slotStartTime: parse(s.slotStartDatetime), slotEndTime: parse(s.slotEndDatetime) }));
        for (const t of made) {
            state.tickets.push(Object.assign({ associateHandId: handId, userId: user.userId, roomId, betData, totalBet, multiplier,
                dateTime: now, winAmount: null, winningNumber: '' }, t));
        }
        return { success: 1, message: 'Bet placed', data: { playerObj: {
            roulleteRoomId: roomId, handId,
            bet: { totalBet, betData, dateTime: format(now), multiplier },
            betArray: betArray(user, roomId, startOf(roundOf(now) + 1)),
            wallet: { totalWallet: user.totalWallet },
            advanceBetSlots: made.filter(t => t.isAdvance).map(t => ({ handId: t.handId, associateHandId: handId, slotEndDatetime: format(t.slotEndTime) }))
        } } };
    }

    io.on('connection', socket => {
        socket.on('joinGame', p => join(socket, payloadOf(p), 'joinGameRes'));
        socket.on('reJoinGame', p => join(socket, payloadOf(p), 'reJoinGameRes'));
        socket.on('submitBet', p => socket.emit('submitBetRes', submitBet(socket, payloadOf(p))));
        socket.on('leaveRoom', () => {
            const roomId = socket.data.roomId;
            socket.leave('room_' + roomId);
            socket.data.roomId = undefined;
            socket.emit('leaveRoomRes', { success: 1, message: 'Left the room', roulleteRoomId: roomId });
        });
    });
};

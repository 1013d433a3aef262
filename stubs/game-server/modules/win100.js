// Stand-in for the game server's table socket (port 3001): the draw game's round loop, bets and
// results. Each joined room runs rounds of ROUND seconds aligned to the clock: "betting", then
// "stopbetting" for its last LOCK seconds; at its end a number is drawn for each of the 100
// contests and the tickets of that draw are settled; the next round starts in "result" for RESULT
// seconds. Every socket in a room gets a tableMessage each second.
//
// Kept in server.state for the other modules (hist reads and updates these):
//   server.state.tickets: [ {
//       handId,            // ticket id (string); an advance ticket's is "<main handId>-<n>"
//       associateHandId,   // the main handId of the submit that made the ticket (its own when not advance)
//       userId, roomId,    // roomId = the roulleteRoomId sent with the bet
//       bet: { betData: { "0": [ { "<betNumber>": amount }, ... ] }, totalBet, dateTime, multiplier },
//       totalBet,          // the amounts summed; taken from the user's totalWallet at submit
//       slotStartDatetime, slotEndDatetime,   // the draw the ticket plays in, "YYYY-MM-DD HH:mm:ss"
//       isAdvance,         // true for the chosen future slots of an advance draw
//       status,            // "pending" until drawn, then "won" or "lost" (hist: "claimed", "cancelled")
//       winAmount,         // 0 until drawn; a bet on its contest's drawn number wins amount * PAYOUT
//       winningNumber,     // the drawn numbers of the ticket's contests, comma separated, once drawn
//       created            // "YYYY-MM-DD HH:mm:ss"
//   } ]
//   server.state.results: [ { roomId, slotStartDatetime, slotEndDatetime, numbers, dateTime } ]
//       oldest first; numbers[c] is contest c's drawn number as 4 digits "CCNN" (contest, cell
//       00-99), so bet number b (1-10000, as the client sends it) wins when b - 1 == CCNN.
// Settings (data.json settings.win100, optional): { roundSeconds, lockSeconds, resultSeconds }.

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
    const format = d => d.getFullYear() + '-' + pad(d.getMonth() + 1) + '-' + pad(d.getDate()) + ' '
        + pad(d.getHours()) + ':' + pad(d.getMinutes()) + ':' + pad(d.getSeconds());
    const parse = text => new Date(String(text).replace(' ', 'T'));
    const roundOf = ms => Math.floor(ms / (ROUND * 1000));
    const payloadOf = p => (typeof p === 'string' ? JSON.parse(p || '{}') : (p || {}));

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

    function slotOf(round) {
        return { startSlotTime: format(new Date(round * ROUND * 1000)), endSlotTime: format(new Date((round + 1) * ROUND * 1000)) };
    }

    function gameState(now) {
        const remaining = Math.ceil(((roundOf(now) + 1) * ROUND * 1000 - now) / 1000);
        const elapsed = ROUND - remaining;
        const name = remaining <= LOCK ? 'stopbetting' : (elapsed < RESULT && state.results.length > 0 ? 'result' : 'betting');
        return { name, remaining };
    }

    function betArray(user, roomId, slotEnd) {
        return state.tickets.filter(t => t.userId === user.userId && String(t.roomId) === String(roomId)
            && t.status === 'pending' && t.slotEndDatetime === slotEnd)
            .map(t => ({ handId: t.handId, dateTime: t.bet.dateTime, totalBet: t.totalBet, betData: t.bet.betData, multiplier: t.bet.multiplier }));
    }

    function tableData(socket, now) {
        const round = roundOf(now);
        const current = gameState(now);
        const data = {
            currentDateTime: format(new Date(now)),
            gameState: { state: current.name },
            time: { remainingTime: current.remaining, totalTime: ROUND },
            roomDetails: { roulleteRoomId: socket.data.roomId, currentSlot: slotOf(round) }
        };
        if (socket.data.user) {
            data.playerObj = { roulleteRoomId: socket.data.roomId, betArray: betArray(socket.data.user, socket.data.roomId, slotOf(round).endSlotTime) };
        }
        return data;
    }

    /** Draws the 100 contests of a round that ended and settles the tickets it plays. */
    function draw(roomId, round) {
        const slot = slotOf(round);
        const numbers = [];
        for (let contest = 0; contest < 100; contest++) {
            numbers.push(String(contest * 100 + Math.floor(Math.random() * 100)).padStart(4, '0'));
        }
        state.results.push({ roomId, slotStartDatetime: slot.startSlotTime, slotEndDatetime: slot.endSlotTime, numbers, dateTime: format(new Date()) });
        for (const ticket of state.tickets) {
            if (ticket.status !== 'pending' || String(ticket.roomId) !== String(roomId) || parse(ticket.slotEndDatetime) > parse(slot.endSlotTime)) {
                continue;
            }
            let win = 0;
            const contests = [];
            for (const entry of ticket.bet.betData['0'] || []) {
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
            ticket.status = win > 0 ? 'won' : 'lost';
        }
    }

    function tick() {
        const now = Date.now();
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

    function join(socket, payload, replyEvent) {
        const roomId = payload.roulleteRoomId !== undefined ? payload.roulleteRoomId : payload.roomId;
        socket.data.user = userOf(socket, payload);
        socket.data.roomId = roomId;
        socket.data.lastSecond = undefined;
        rooms[roomId] = rooms[roomId] || { lastRound: roundOf(Date.now()) };
        socket.join('room_' + roomId);
        socket.emit(replyEvent, { success: 1, message: 'Joined', roulleteRoomId: roomId, data: tableData(socket, Date.now()) });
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
        if (roomId === undefined || String(roomId) !== String(socket.data.roomId)) {
            return { success: 0, message: 'Join the room before betting' };
        }
        if (totalBet <= 0) {
            return { success: 0, message: 'No bet found' };
        }
        if (slots.length === 0 && gameState(now).name !== 'betting') {
            return { success: 0, message: 'Betting is already closed for this draw' };
        }
        if (Number(user.totalWallet) < cost) {
            return { success: 0, message: 'Insufficient balance' };
        }
        user.totalWallet = Number(user.totalWallet) - cost;
        ticketCount++;
        const handId = String(Date.now()).slice(-8) + String(ticketCount).padStart(4, '0');
        const bet = { betData, totalBet, dateTime: format(new Date(now)), multiplier: String(payload.multiplier) };
        const made = slots.length === 0
            ? [Object.assign({ handId, isAdvance: false }, slotOf(roundOf(now)))]
            : slots.map((s, i) => ({ handId: handId + '-' + (i + 1), isAdvance: true,
                startSlotTime: format(parse(s.slotStartDatetime)), endSlotTime: format(parse(s.slotEndDatetime)) }));
        for (const t of made) {
            state.tickets.push({ handId: t.handId, associateHandId: handId, userId: user.userId, roomId, bet, totalBet,
                slotStartDatetime: t.startSlotTime, slotEndDatetime: t.endSlotTime, isAdvance: t.isAdvance,
                status: 'pending', winAmount: 0, winningNumber: '', created: bet.dateTime });
        }
        return { success: 1, message: 'Bet placed', data: { playerObj: {
            roulleteRoomId: roomId, handId, bet,
            betArray: betArray(user, roomId, slotOf(roundOf(now)).endSlotTime),
            wallet: { totalWallet: user.totalWallet },
            advanceBetSlots: made.filter(t => t.isAdvance).map(t => ({ handId: t.handId, associateHandId: handId,
                slotStartDatetime: t.startSlotTime, slotEndDatetime: t.endSlotTime }))
        } } };
    }

    io.on('connection', socket => {
        socket.on('joinGame', p => join(socket, payloadOf(p), 'joinGameRes'));
        socket.on('reJoinGame', p => join(socket, payloadOf(p), 'reJoinGameRes'));
        socket.on('submitBet', p => socket.emit('submitBetRes', submitBet(socket, payloadOf(p))));
        socket.on('leaveRoom', p => {
            const roomId = socket.data.roomId;
            socket.leave('room_' + roomId);
            socket.data.roomId = undefined;
            socket.emit('leaveRoomRes', { success: 1, message: 'Left the room', roulleteRoomId: roomId });
        });
    });
};

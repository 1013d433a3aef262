// Stand-in module for the Win100 histories: ticket lists, loss entries, advance tickets, net-sales and
// account reports, server time, and the claimTicket / cancleBet socket events, all read from the
// tickets the win100 module keeps in server.state.tickets.
const TABLE_PORT = 3001;

function pad(n) {
    return String(n).padStart(2, '0');
}

/** Local time as "yyyy-MM-dd HH:mm:ss", the form the app parses with DateTime.Parse. */
function formatDateTime(date) {
    const d = new Date(date);
    return d.getFullYear() + '-' + pad(d.getMonth() + 1) + '-' + pad(d.getDate()) + ' ' +
        pad(d.getHours()) + ':' + pad(d.getMinutes()) + ':' + pad(d.getSeconds());
}

function dayOf(date) {
    return formatDateTime(date).slice(0, 10);
}

module.exports = function (server) {
    const tickets = () => server.state.tickets || (server.state.tickets = []);
    const isSettled = t => t.winAmount !== undefined && t.winAmount !== null;
    const roomOf = body => Number(body.roomId !== undefined ? body.roomId : body.tableId);
    const userName = t => {
        const user = server.data.users.find(u => u.userId === t.userId);
        return user ? user.userName : '';
    };

    /** The bets as the app reads them: handId, totalBet, dateTime and the bet map. */
    function betDataOf(t) {
        return { handId: t.handId, totalBet: t.totalBet, dateTime: formatDateTime(t.dateTime), betData: t.betData };
    }

    /** A settled ticket as the ticket list and the loss entries send it. */
    function row(t) {
        return {
            uniqueId: t.handId,
            created: formatDateTime(t.dateTime),
            playBetAmount: t.totalBet,
            winAmount: t.winAmount,
            multiplier: String(t.multiplier || '1'),
            roomDetails: { currentSlot: { startSlotTime: formatDateTime(t.slotStartTime), endSlotTime: formatDateTime(t.slotEndTime) } },
            betData: betDataOf(t)
        };
    }

    function page(list, start, limit) {
        const from = parseInt(start, 10) || 0;
        return list.slice(from, from + (parseInt(limit, 10) || 20));
    }

    function mine(req, filter) {
        if (!req.user) {
            return null;
        }
        const roomId = roomOf(req.body);
        return tickets().filter(t => t.userId === req.user.userId && (isNaN(roomId) || String(t.roomId) === String(roomId)) && filter(t))
            .sort((a, b) => new Date(b.dateTime) - new Date(a.dateTime));
    }

    const notLoggedIn = { success: 0, message: 'Please login again' };

    // Settled tickets that won, newest first, paged by {roomId, start, limit} or {tableId, pageNo, itemPerPage}.
    server.route('/game/getGameResultUniqueId', req => {
        const list = mine(req, t => !t.isAdvance && isSettled(t) && t.winAmount > 0);
        if (!list) {
            return notLoggedIn;
        }
        const body = req.body;
        const rows = page(list, body.start !== undefined ? body.start : body.pageNo, body.limit || body.itemPerPage).map(row);
        return rows.length ? { success: 1, data: rows } : { success: 0, message: 'No tickets found', data: [] };
    });

    // Settled tickets that lost.
    server.route('/game/getGameLossEntries', req => {
        const list = mine(req, t => !t.isAdvance && isSettled(t) && !(t.winAmount > 0));
        return list ? { success: 1, data: list.map(row) } : notLoggedIn;
    });

    // Tickets bought for later draws.
    server.route('/game/getAdvanceBetHistory', req => {
        const list = mine(req, t => t.isAdvance);
        if (!list) {
            return notLoggedIn;
        }
        const rows = page(list, req.body.start, req.body.limit).map(t => ({
            handId: t.handId,
            created: formatDateTime(t.dateTime),
            winAmount: isSettled(t) ? t.winAmount : null,
            multiplier: String(t.multiplier || '1'),
            slotEndDatetime: formatDateTime(t.slotEndTime),
            totalBet: t.totalBet,
            bets: betDataOf(t)
        }));
        return rows.length ? { success: 1, data: rows } : { success: 0, message: 'No tickets found', data: [] };
    });

    function inRange(t, body) {
        const day = dayOf(t.dateTime);
        return (!body.fromDate || day >= body.fromDate) && (!body.toDate || day <= body.toDate);
    }

    // Net sales of the room's settled tickets, optionally within {fromDate, toDate}.
    server.route('/game/getNetSellDetails', req => {
        const list = mine(req, t => isSettled(t) && inRange(t, req.body));
        if (!list) {
            return notLoggedIn;
        }
        return {
            success: 1,
            data: {
                userName: req.user.userName,
                playBetAmount: list.reduce((s, t) => s + t.totalBet, 0),
                winAmount: list.reduce((s, t) => s + t.winAmount, 0)
            }
        };
    });

    // Point summary and net to pay over all rooms for {fromDate, toDate}.
    server.route('/game/resultHistorySum', req => {
        const list = mine(req, t => isSettled(t) && inRange(t, req.body));
        if (!list) {
            return notLoggedIn;
        }
        const playBetAmount = list.reduce((s, t) => s + t.totalBet, 0);
        const winAmount = list.reduce((s, t) => s + t.winAmount, 0);
        const commission = playBetAmount * (server.data.commissionPercent || 0) / 100;
        return {
            success: 1,
            data: { playBetAmount, winAmount, commission, netAmount: playBetAmount - winAmount - commission }
        };
    });

    server.route('/game/getServerDateTime', () => ({ success: 1, dateTime: formatDateTime(Date.now()) }));

    function socketUser(socket) {
        const auth = socket.handshake.auth || {};
        const query = socket.handshake.query || {};
        const header = socket.handshake.headers.authorization || '';
        const token = auth.token || query.token || (header.startsWith('Bearer ') ? header.slice(7) : '');
        return (socket.data && socket.data.user) || server.userByToken(token);
    }

    function parse(payload) {
        if (typeof payload !== 'string') {
            return payload || {};
        }
        try {
            return JSON.parse(payload);
        } catch (e) {
            return {};
        }
    }

    function claim(user, body) {
        const id = String(body.ticketId || body.data || '');
        const t = tickets().find(x => x.handId === id);
        if (!t || !user || t.userId !== user.userId) {
            return { success: 0, message: 'Ticket not found' };
        }
        if (!isSettled(t)) {
            return { success: 0, message: 'Result not declared for this ticket' };
        }
        if (!(t.winAmount > 0)) {
            return { success: 0, message: 'Better luck next time, no win on this ticket' };
        }
        if (t.claimed) {
            return { success: 0, message: 'Ticket already claimed' };
        }
        t.claimed = true;
        user.totalWallet = (user.totalWallet || 0) + t.winAmount;
        return {
            success: 1,
            message: 'Ticket claimed, ' + t.winAmount + ' points added',
            data: {
                uniqueId: t.handId,
                userName: userName(t),
                winAmount: t.winAmount,
                created: formatDateTime(t.dateTime),
                winningNumber: String(t.winningNumber),
                betData: betDataOf(t)
            }
        };
    }

    function cancel(user, body) {
        const id = String(body.ticketId || body.handId || '');
        const list = tickets();
        const index = list.findIndex(x => x.handId === id);
        const t = list[index];
        if (!t || !user || t.userId !== user.userId) {
            return { success: 0, message: 'Ticket not found' };
        }
        if (isSettled(t) || new Date(t.slotEndTime) <= Date.now()) {
            return { success: 0, message: 'Draw is over, ticket can not be cancelled' };
        }
        list.splice(index, 1);
        user.totalWallet = (user.totalWallet || 0) + t.totalBet;
        return { success: 1, message: 'Ticket ' + id + ' cancelled' };
    }

    server.io[TABLE_PORT].on('connection', socket => {
        socket.on('claimTicket', payload => {
            socket.emit('claimTicketRes', JSON.stringify(claim(socketUser(socket), parse(payload))));
        });
        socket.on('cancleBet', payload => {
            socket.emit('cancleBetRes', JSON.stringify(cancel(socketUser(socket), parse(payload))));
        });
    });
};

// The lobby's part of the game server stand-in: login, logout, the player's details and
// balance, the room list and the settings, plus the table socket's login.
module.exports = function (server) {
    /** The profile the app keeps: the user record without its password. */
    function profile(user) {
        const copy = Object.assign({}, user);
        delete copy.password;
        return copy;
    }

    // The body is the app's tuple: Item1 user name, Item2 password, Item3 platform, Item4 device.
    server.route('/auth/login', req => {
        const user = server.data.users.find(u => u.userName === req.body.Item1);
        if (!user || user.password !== req.body.Item2) {
            return { success: 0, message: 'Invalid username or password' };
        }
        return { success: 1, message: 'Login successful', token: server.issueToken(user), data: profile(user) };
    });

    server.route('/auth/getUserDetails', req => {
        if (!req.user) {
            return { success: 0, message: 'Invalid token' };
        }
        return { success: 1, message: 'User details', data: profile(req.user) };
    });

    server.route('/auth/logout', req => {
        if (!req.user) {
            return { success: 0, message: 'Invalid token' };
        }
        delete server.tokens[req.token];
        return { success: 1, message: 'Logged out' };
    });

    server.route('/game/getRoomsDetails', req => {
        if (!req.user) {
            return { success: 0, message: 'Invalid token' };
        }
        return { success: 1, message: 'Rooms', data: server.data.rooms };
    });

    // Asked before login too (WhatsApp support), so it needs no token.
    server.route('/game/getSetting', () => ({ success: 1, message: 'Settings', data: server.data.settings }));

    server.io[3001].on('connection', socket => {
        socket.on('login', payload => {
            const body = typeof payload === 'string' ? JSON.parse(payload || '{}') : (payload || {});
            const user = server.userByToken(body.token || socket.handshake.query.token);
            if (user) {
                socket.data.user = user;
            }
            socket.emit('loginRes', user ? { success: 1, message: 'Logged in', data: profile(user) } : { success: 0, message: 'Invalid token' });
        });
    });
};

// Ludo's part of the game server stand-in: the Ludo table list and each player's Ludo progress
// over HTTP, and on the Ludo socket (port 3012) the dice and the chat.
module.exports = function (server) {
    const progress = server.state.ludoProgress = server.state.ludoProgress || {};

    server.route('/ludo/getLudoRoomsDetails', () => ({ success: 1, data: server.data.ludoRooms || [] }));

    server.route('/ludo/getLudoPlayerProgress', req => {
        if (!req.user) {
            return { success: 0, message: 'Unauthorized' };
        }
        return { success: 1, data: progress[req.user.userId] || {} };
    });

    server.route('/ludo/updateLudoPlayerProgress', req => {
        if (!req.user) {
            return { success: 0, message: 'Unauthorized' };
        }
        progress[req.user.userId] = req.body.data || {};
        return { success: 1, message: 'Progress updated' };
    });

    // The server rolls ahead: a player's next roll shows the number sent last, and each roll
    // request is answered with the next one.
    const roll = () => 1 + Math.floor(Math.random() * 6);
    const io = server.io[3012];
    io.on('connection', socket => {
        socket.emit('diceResult', { diceNumber: roll() });
        socket.on('diceRoll', data => {
            const request = typeof data === 'string' ? JSON.parse(data) : data;
            socket.emit('diceResult', { userId: request.userId, diceNumber: roll() });
        });
        socket.on('sendMessage', data => {
            io.emit('sendMessage', typeof data === 'string' ? JSON.parse(data) : data);
        });
    });
};

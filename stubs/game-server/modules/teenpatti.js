// Teen Patti's part of the game server stand-in: the table socket on port 3014 sends each chat
// message ({ senderId, message, title }) back to every player at the table as { from, desc, title }.
module.exports = function (server) {
    const io = server.io[3014];
    io.on('connection', socket => {
        socket.on('sendMessage', data => {
            const chat = typeof data === 'string' ? JSON.parse(data) : data;
            io.emit('sendMessage', { from: chat.senderId, desc: chat.message, title: chat.title });
        });
    });
};

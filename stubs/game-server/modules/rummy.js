// Rummy's part of the game server stand-in: the player's saved Rummy progress.
module.exports = function (server) {
    // A player with nothing saved yet has played nothing.
    server.route('/user/getPlayerProgress', req => {
        if (!req.user) {
            return { success: 0, message: 'Invalid token' };
        }
        const progress = server.data.rummyProgress[req.user.userId] || { totalMatches: 0, winMatches: 0 };
        return { success: 1, message: 'Player progress', data: progress };
    });
};

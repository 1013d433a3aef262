// Table area of the game server stand-in: serves the game-scene asset bundle that the app's
// BundleWebLoader downloads at start (bundles/gamescenes, one asset name a line).
const fs = require('fs');
const path = require('path');

module.exports = function (server) {
    server.route('/roulette/gamescenes', () => ({
        __raw: fs.readFileSync(path.join(__dirname, '..', 'bundles', 'gamescenes')),
        contentType: 'application/octet-stream'
    }));
};

// Stand-in for the game server: a plain HTTP + socket.io server on loopback that answers the
// routes and socket events the app calls, from data.json and the state it keeps in memory.
// Each area's routes and events live in modules/*.js; a module exports function (server).
const http = require('http');
const fs = require('fs');
const path = require('path');
const { Server } = require('socket.io');

const HOST = process.env.CASINO_SERVER_HOST || '127.0.0.1';
const API_PORT = 3000;
const BUNDLE_PORT = 443;
const SOCKET_PORTS = [3001, 3012, 3013, 3014];

const server = {
    data: JSON.parse(fs.readFileSync(path.join(__dirname, 'data.json'), 'utf8')),
    state: {},
    routes: {},
    io: {},
    tokens: {},
    route(routePath, handler) {
        this.routes[routePath] = handler;
    },
    /** The user a bearer token was given to at login, or null. */
    userByToken(token) {
        const userId = this.tokens[token];
        return userId === undefined ? null : this.data.users.find(u => u.userId === userId) || null;
    },
    /** Hands out a new token for the user. */
    issueToken(user) {
        const token = 'tk' + Date.now().toString(36) + Math.random().toString(36).slice(2);
        this.tokens[token] = user.userId;
        return token;
    }
};

function readBody(req) {
    return new Promise(resolve => {
        let text = '';
        req.on('data', chunk => { text += chunk; });
        req.on('end', () => resolve(text));
    });
}

const httpServer = http.createServer(async (req, res) => {
    const url = new URL(req.url, 'http://' + HOST);
    const text = await readBody(req);
    let body = {};
    try {
        body = text ? JSON.parse(text) : {};
    } catch (e) {
        body = { raw: text };
    }
    const auth = req.headers['authorization'] || '';
    const token = auth.startsWith('Bearer ') ? auth.slice(7) : '';
    const handler = server.routes[url.pathname];
    let answer;
    if (!handler) {
        res.writeHead(404, { 'Content-Type': 'application/json' });
        res.end(JSON.stringify({ success: 0, message: 'No route ' + url.pathname }));
        return;
    }
    try {
        answer = await handler({ body, user: server.userByToken(token), token, headers: req.headers, query: Object.fromEntries(url.searchParams), rawBody: text });
    } catch (e) {
        answer = { success: 0, message: String(e && e.message || e) };
    }
    if (answer && answer.__raw !== undefined) {
        res.writeHead(200, { 'Content-Type': answer.contentType || 'application/octet-stream' });
        res.end(answer.__raw);
        return;
    }
    res.writeHead(200, { 'Content-Type': 'application/json' });
    res.end(JSON.stringify(answer));
});

for (const port of SOCKET_PORTS) {
    const socketHttp = http.createServer();
    server.io[port] = new Server(socketHttp, { cors: { origin: '*' } });
    socketHttp.listen(port, HOST);
}

for (const file of fs.readdirSync(path.join(__dirname, 'modules')).filter(f => f.endsWith('.js')).sort()) {
    require(path.join(__dirname, 'modules', file))(server);
}

// The scene bundle's host has no port of its own, so its routes are answered on 443 as well.
http.createServer(httpServer.listeners('request')[0]).listen(BUNDLE_PORT, HOST);

httpServer.listen(API_PORT, HOST, () => {
    console.log('game server stand-in on ' + HOST + ' ports ' + [API_PORT, BUNDLE_PORT].concat(SOCKET_PORTS).join(', '));
});

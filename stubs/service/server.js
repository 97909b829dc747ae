// Stand-in for the hosted search service and its statistics service: one small server that keeps
// documents, tracked queries and editorial entries in memory. Settings: SERVICE_PORT, STATS_KEY.
const http = require('http');
const { Server } = require('socket.io');

const port = Number(process.env.SERVICE_PORT || 9201);
const statsKey = process.env.STATS_KEY || '';
const indexes = {};   // index name -> { "type/id": { _type, _id, _source } }
const tracked = [];   // { query, hits, timestamp, ip, track_id }, oldest first
const editorial = { autocomplete: [], didyoumean: [], spellcheck: [] };
let nextId = 1;

// Search

const words = text => String(text).toLowerCase().match(/[\p{L}\p{N}]+/gu) || [];
const fieldValue = (doc, field) => field === '_type' ? doc._type : field === '_id' ? doc._id : (doc._source || {})[field];
const textOf = value => value !== null && typeof value === 'object' ? Object.values(value).map(textOf).join(' ') : String(value);

function filterMatches(filter, doc) {
  if (filter.term) {
    const [field, value] = Object.entries(filter.term)[0];
    const actual = fieldValue(doc, field);
    return Array.isArray(actual) ? actual.map(String).includes(String(value)) : String(actual) === String(value);
  }
  if (filter.or) return filter.or.some(f => filterMatches(f, doc));
  throw new Error('unknown filter ' + JSON.stringify(filter));
}

// The score of a document for a query, or 0 when it does not match.
function score(query, doc) {
  if (query.query_string) {
    const wanted = words(query.query_string.query);
    const text = words(textOf(doc._source) + ' ' + doc._id);
    if (!wanted.every(w => text.includes(w))) return 0;
    return wanted.reduce((sum, w) => sum + text.filter(t => t === w).length, 0) / text.length || 1;
  }
  if (query.bool) {
    const scores = (query.bool.should || []).map(q => score(q, doc)).filter(s => s > 0);
    if (scores.length < (query.bool.minimum_number_should_match || 1)) return 0;
    return scores.reduce((a, b) => a + b, 0) * (query.bool.boost || 1);
  }
  if (query.constant_score) {
    return filterMatches(query.constant_score.filter, doc) ? (query.constant_score.boost || 1) : 0;
  }
  throw new Error('unknown query ' + JSON.stringify(query));
}

function findQueryString(query) {
  if (!query) return null;
  if (query.query_string) return query.query_string.query;
  if (query.bool) return (query.bool.should || []).map(findQueryString).find(q => q !== null) || null;
  return null;
}

function search(index, body, ip) {
  const docs = Object.values(index);
  const hits = docs
    .map(doc => ({ doc, score: body.query ? score(body.query, doc) : 1 }))
    .filter(h => h.score > 0 && (!body.filter || filterMatches(body.filter, h.doc)))
    .sort((a, b) => b.score - a.score);
  const from = body.from || 0, size = body.size === undefined ? 10 : body.size;
  const facets = {};
  for (const [name, request] of Object.entries(body.facets || {})) {
    const counts = new Map();
    if (request.terms.all_terms) docs.forEach(d => counts.set(String(fieldValue(d, request.terms.field)), 0));
    hits.forEach(h => {
      const value = fieldValue(h.doc, request.terms.field);
      if (value !== undefined) counts.set(String(value), (counts.get(String(value)) || 0) + 1);
    });
    const terms = [...counts].filter(([term]) => term !== 'undefined')
      .map(([term, count]) => ({ term, count })).sort((a, b) => b.count - a.count);
    facets[name] = { terms: terms.slice(0, request.terms.size || 10) };
  }
  const query = findQueryString(body.query);
  if (query !== null) track(query, hits.length, ip);
  return {
    hits: {
      total: hits.length,
      hits: hits.slice(from, from + size).map(h => ({ _id: h.doc._id, _type: h.doc._type, _score: h.score, _source: h.doc._source }))
    },
    facets
  };
}

// Statistics

function track(query, hits, ip) {
  const entry = { query, hits, timestamp: new Date().toISOString(), ip: ip.replace(/^::ffff:/, ''), track_id: String(nextId++) };
  tracked.push(entry);
  io.emit('query', entry);
}

const inRange = (params) => {
  const from = params.has('from') ? Date.parse(params.get('from')) : -Infinity, to = params.has('to') ? Date.parse(params.get('to')) : Infinity;
  return tracked.filter(t => { const time = Date.parse(t.timestamp); return time >= from && time <= to; });
};

function top(entries, size) {
  const counts = new Map();
  entries.forEach(t => counts.set(t.query, (counts.get(t.query) || 0) + 1));
  const hits = [...counts].map(([query, count]) => ({ query, count })).sort((a, b) => b.count - a.count);
  return { status: 'ok', hits: hits.slice(0, size), total_count: entries.length };
}

// Counts the queries per day or hour, in buckets that start at "from"; buckets with none are left out.
function perInterval(params) {
  const step = params.get('interval') === 'hour' ? 3600e3 : 86400e3, from = Date.parse(params.get('from'));
  const counts = new Map();
  inRange(params).forEach(t => {
    const start = from + Math.floor((Date.parse(t.timestamp) - from) / step) * step;
    counts.set(start, (counts.get(start) || 0) + 1);
  });
  return { status: 'ok', hits: [...counts].sort((a, b) => a[0] - b[0]).map(([time, count]) => ({ time: time / 1000, count })) };
}

// Editorial entries: PUT adds one from the query string, list pages them, DELETE removes one by id.
function editorialEntries(kind, rest, method, params) {
  const list = editorial[kind];
  if (method === 'PUT' && rest === '') {
    const entry = { id: String(nextId++), type: 'editorial', priority: Number(params.get('priority')) || 0 };
    for (const key of ['query', 'suggestion']) if (params.has(key)) entry[key] = params.get(key);
    list.push(entry);
    list.sort((a, b) => b.priority - a.priority);
    return { status: 'ok', id: entry.id };
  }
  if (method === 'GET' && rest === '/list/') {
    const from = Number(params.get('from')) || 0, size = Number(params.get('size')) || 10;
    return { status: 'ok', hits: list.slice(from, from + size), totalMatching: list.length };
  }
  if (method === 'DELETE' && rest.length > 1) {
    const at = list.findIndex(e => e.id === rest.slice(1));
    if (at < 0) return null;
    list.splice(at, 1);
    return { status: 'ok', id: rest.slice(1) };
  }
  return null;
}

function route(method, url, body, ip) {
  const path = url.pathname, params = url.searchParams;
  let m;
  if (method === 'GET' && /^\/stats\/query\/latest\/?$/.test(path)) {
    const hits = tracked.slice(-(Number(params.get('size')) || 10)).reverse();
    return { status: 'ok', latest: hits.length ? hits[0].timestamp : undefined, hits };
  }
  if (method === 'GET' && /^\/stats\/query\/top\/?$/.test(path)) return top(inRange(params), Number(params.get('size')) || 10);
  if (method === 'GET' && /^\/stats\/query\/topnull\/?$/.test(path)) return top(inRange(params).filter(t => t.hits === 0), Number(params.get('size')) || 10);
  if (method === 'GET' && path === '/stats/query/') return perInterval(params);
  if ((m = /^\/(autocomplete|didyoumean|spellcheck)(\/.*)?$/.exec(path))) return editorialEntries(m[1], m[2] || '', method, params);
  if (method === 'PUT' && (m = /^\/([^/_][^/]*)\/([^/]+)\/([^/]+)$/.exec(path))) {
    const index = indexes[m[1]] = indexes[m[1]] || {};
    const [type, id] = [decodeURIComponent(m[2]), decodeURIComponent(m[3])];
    index[type + '/' + id] = { _type: type, _id: id, _source: JSON.parse(body) };
    return { ok: true, _index: m[1], _type: type, _id: id };
  }
  if (method === 'POST' && (m = /^\/([^/]+)\/_search$/.exec(path))) {
    if (!indexes[m[1]]) return { error: 'IndexMissingException[' + m[1] + ']', status: 404 };
    return search(indexes[m[1]], body ? JSON.parse(body) : {}, ip);
  }
  return null;
}

const server = http.createServer((req, res) => {
  let body = '';
  req.on('data', chunk => body += chunk);
  req.on('end', () => {
    let status = 200, answer;
    try {
      answer = route(req.method, new URL(req.url, 'http://localhost'), body, req.socket.remoteAddress || '');
      if (answer === null) { status = 404; answer = { error: 'No handler for ' + req.method + ' ' + req.url }; }
      else if (answer.status === 404) status = 404;
    } catch (e) {
      status = 400;
      answer = { error: e.message };
    }
    res.writeHead(status, { 'Content-Type': 'application/json' });
    res.end(JSON.stringify(answer));
  });
});

// The live feed: each tracked query is sent to the clients that connected with the stats key.
const io = new Server(server, { cors: { origin: true } });
io.use((socket, next) => socket.handshake.query.key === statsKey ? next() : next(new Error('invalid key')));

server.listen(port, '127.0.0.1', () => console.log('service stand-in on 127.0.0.1:' + port));

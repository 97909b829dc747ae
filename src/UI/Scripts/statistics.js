// Draws the statistics page from window.jalrelixStatistics: the queries chart, the top and zero-hit
// lists, the country of each latest query's IP, and the live feed of new queries.
(function () {
    var settings;

    function getJson(url, parameters, done) {
        var request = new XMLHttpRequest();
        var query = Object.keys(parameters).map(function (key) {
            return key + '=' + encodeURIComponent(parameters[key]);
        }).join('&');
        request.open('GET', url + (url.indexOf('?') < 0 ? '?' : '&') + query);
        request.onload = function () { if (request.status === 200) done(JSON.parse(request.responseText)); };
        request.send();
    }

    function element(tag, text, className) {
        var result = document.createElement(tag);
        if (text !== undefined) result.textContent = text;
        if (className) result.className = className;
        return result;
    }

    // A bar per interval, its height relative to the largest, with its label below.
    function drawChart(points) {
        var chart = document.getElementById('chart');
        var max = Math.max.apply(null, points.map(function (p) { return p.value; }).concat([1]));
        points.forEach(function (point) {
            var column = element('div');
            var bar = element('span');
            bar.style.height = Math.round(140 * point.value / max) + 'px';
            bar.title = point.date + ': ' + point.value;
            column.appendChild(bar);
            column.appendChild(element('small', point.label));
            chart.appendChild(column);
        });
    }

    function drawList(id) {
        return function (queries) {
            var list = document.getElementById(id);
            queries.forEach(function (query) {
                var row = element('div');
                var bar = element('span', undefined, 'bar');
                bar.style.width = (query.NumberComparedToMax * 4) + 'px';
                row.appendChild(bar);
                row.appendChild(element('span', query.Query + ' (' + query.Count + ')'));
                list.appendChild(row);
            });
        };
    }

    function showCountry(ip, cell) {
        getJson(settings.ipLookupUrl, { ip: ip }, function (location) {
            cell.textContent = location.country + (location.region ? ', ' + location.region : '');
        });
    }

    function addLatest(query) {
        var rows = document.getElementById('latestQueries');
        var row = element('tr');
        [dateFormat(new Date(query.timestamp), 'yyyy-mm-dd HH:MM:ss'), query.query, query.hits, query.ip].forEach(function (text) {
            row.appendChild(element('td', text));
        });
        var country = element('td');
        row.appendChild(country);
        rows.insertBefore(row, rows.firstChild);
        showCountry(query.ip, country);
        while (rows.children.length > settings.numberOfLatestQueriesToShow) rows.removeChild(rows.lastChild);
    }

    document.addEventListener('DOMContentLoaded', function () {
        settings = window.jalrelixStatistics;
        var range = { from: settings.from, to: settings.to };
        getJson(settings.chartDataUrl, range, drawChart);
        getJson(settings.topQueriesUrl, range, drawList('topQueries'));
        getJson(settings.zeroHitsQueriesUrl, range, drawList('zeroHitsQueries'));
        Array.prototype.forEach.call(document.querySelectorAll('#latestQueries tr'), function (row) {
            showCountry(row.querySelector('.ip').textContent, row.querySelector('.country'));
        });
        if (window.io) io(settings.liveUrl).on('query', addLatest);
    });
})();

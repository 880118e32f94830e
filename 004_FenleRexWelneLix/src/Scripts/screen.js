// The shared page script of the screens whose code-behind only loads: their markup names the Web API routes.
// A screen is an element with data-screen (the master's main part when a page has none). Inside it:
//   <input|select|textarea name="FIELD">           one field of the model that the routes read or give (an
//        empty field is left out, so the model keeps its default)
//   <button type="button" data-route="api/...">     posts the fields as JSON to the route and shows the answer;
//        data-method="get" sends no body, data-confirm="text" asks first
//   <select name="F" data-source="api/..." data-value="COL" data-text="COL">   options from a lookup route
//   <table data-source="api/..." data-columns="A,B">                          rows from a list route; a click
//        on a row fills the fields (a select keeps the row's value while its options load again, then loads what
//        depends on it; a field named UPDATE gets "Y"; a date goes into a text field as the row's NAME_DISP, the
//        code's dd/mm/yyyy form, when it has one); with data-load="api/...{KEY}" the
//        row's detail is then read from that route and fills the fields too
//   <button type="button" data-clear>               empties the fields
// A route may hold {FIELD}: the field's value goes there; lists and selects whose route holds {FIELD} load again
// when that field changes or a row fills it. Sources load by GET unless data-method="post" (then the fields go as
// JSON, or the JSON of data-body='{"p1":"{FIELD}"}' with the {FIELD} values put in; buttons take data-body too).
// With a file chosen in an <input type="file">, a route gets the fields and files as multipart form data.
// The answer shows in the screen's [data-message] element: the code's own message or its error text.
// The generic save routes (api/DB/SaveDataSecure, UpdateDataSecure, DeleteDataSecure) read parallel lists:
//   <input name="COL" data-column>                 goes as a column: its name into Columns, its value (even
//        empty) into Values
//   <input type="hidden" name="ExtraClause" data-template="where KEY={KEY}">   its value is the template with
//        the {FIELD} values put in
//   <select multiple name="F">                     goes as a list of the chosen values (a model's string[]; the
//        empty first option that a data-source list gets is not a value)
// A screen's part, e.g. a tab of a document (its own table, child class and columns beside the document's keys):
//   <fieldset data-section>                        its fields go only with the buttons and sources inside it;
//        fields outside any section go with all
// A report parameter page opens its viewer page:
//   <button type="button" data-open="Reports/F/Viewer.aspx">   opens it in a new window with every field (empty
//        ones too) in its query string, or posted as a plain form with data-method="post"
//   <input type="hidden" name="F" data-answer="MEMBER">   takes that member of a button's answer (such as the
//        query a report route gives, which data-open then posts to the viewer)
(function () {
    var root = document.currentScript.src.replace(/Scripts\/screen\.js.*$/, "");

    // The fields that go with el (all of them without el): those outside any [data-section] and those of el's own.
    function fields(screen, el) {
        var section = el && el.closest("[data-section]");
        return Array.prototype.filter.call(screen.querySelectorAll("input[name],select[name],textarea[name]"),
            function (f) { var own = f.closest("[data-section]"); return f.name.indexOf("__") !== 0 && f.name.indexOf("$") < 0 && (!el || !own || own === section); });
    }

    function values(screen, el) {
        var data = {};
        fields(screen, el).forEach(function (f) {
            var unchecked = (f.type === "checkbox" || f.type === "radio") && !f.checked;
            if (f.hasAttribute("data-column") && !unchecked) {
                (data.Columns = data.Columns || []).push(f.name);
                (data.Values = data.Values || []).push(f.value);
            }
            if (f.multiple && f.tagName === "SELECT") {
                data[f.name] = Array.prototype.filter.call(f.options, function (o) { return o.selected && o.value !== ""; }).map(function (o) { return o.value; });
                return;
            }
            if (f.type === "file" || f.value === "" || unchecked) return;
            data[f.name] = f.value;
        });
        fields(screen, el).forEach(function (f) {
            var t = f.getAttribute("data-template");
            if (t) data[f.name] = put(t, data, String);
        });
        return data;
    }

    // A template with each {FIELD} replaced by the field's value (empty when missing), written by as().
    function put(template, data, as) {
        return template.replace(/\{(\w+)\}/g, function (m, name) { return as(String(data[name] || "")); });
    }

    // data-body='{"p1":"{FIELD}"}' on a source or button: that JSON goes instead of the fields, {FIELD} values put in.
    function body(screen, el) {
        var data = values(screen, el), t = el.getAttribute("data-body");
        return t ? JSON.parse(put(t, data, function (v) { return JSON.stringify(v).slice(1, -1); })) : data;
    }

    function url(screen, route) {
        return root + put(route, values(screen), encodeURIComponent);
    }

    function show(screen, text, failed) {
        var box = screen.querySelector("[data-message]");
        if (!box) {
            box = document.createElement("div");
            box.setAttribute("data-message", "");
            screen.insertBefore(box, screen.firstChild);
        }
        box.className = failed ? "alert alert-danger" : "alert alert-success";
        box.textContent = text;
    }

    // The body of an answer: JSON when it parses, else its text. RestApiHandler answers a checked mistake with
    // {status, status_code, message} and other errors with plain text.
    function send(screen, method, route, body) {
        var init = { method: method, credentials: "same-origin", headers: {} };
        if (body instanceof FormData) init.body = body;
        else if (body !== undefined) {
            init.body = JSON.stringify(body);
            init.headers["Content-Type"] = "application/json";
        }
        return fetch(url(screen, route), init).then(function (r) {
            return r.text().then(function (text) {
                var data = text;
                try { data = JSON.parse(text); } catch (e) { }
                if (!r.ok) throw new Error(data && data.message ? data.message : (text || r.statusText));
                return data;
            });
        });
    }

    // The rows of an answer: a DataTable is a list; a DataSet or model holds its list in a member.
    function rows(data, key) {
        if (typeof data === "string") {
            try { data = JSON.parse(data); } catch (e) { return []; }
        }
        if (Array.isArray(data)) return data;
        if (data && typeof data === "object") {
            if (key && data[key] !== undefined) return rows(data[key]);
            for (var k in data) if (Array.isArray(data[k])) return data[k];
            return [data];
        }
        return [];
    }

    function text(v) {
        return v === null || v === undefined ? "" : typeof v === "object" ? JSON.stringify(v) : String(v);
    }

    function fill(screen, row) {
        var lower = {}, changed = [];
        Object.keys(row).forEach(function (k) { lower[k.toLowerCase()] = row[k]; });
        fields(screen).forEach(function (f) {
            var v = lower[f.name.toLowerCase()];
            if (f.name.toUpperCase() === "UPDATE") { f.value = "Y"; return; }
            if (f.type === "file" || v === undefined) return;
            v = text(v);
            if (/^\d{4}-\d\d-\d\dT/.test(v) && f.type === "date") v = v.substring(0, 10);
            else if (/^\d{4}-\d\d-\d\dT/.test(v) && lower[f.name.toLowerCase() + "_disp"]) v = text(lower[f.name.toLowerCase() + "_disp"]);
            if (f.type === "checkbox" || f.type === "radio") f.checked = f.value === v;
            else if (f.value !== v) { f.value = v; changed.push(f.name); }
            if (f.tagName === "SELECT") f.setAttribute("data-selected", v);
        });
        if (changed.length) sources(screen, changed);
    }

    function load(screen, el) {
        var post = (el.getAttribute("data-method") || "").toLowerCase() === "post";
        return send(screen, post ? "POST" : "GET", el.getAttribute("data-source"), post ? body(screen, el) : undefined)
            .then(function (data) {
                var list = rows(data, el.getAttribute("data-key"));
                if (el.tagName !== "SELECT") return table(screen, el, list);
                var was = el.value;
                options(el, list);
                if (el.value !== was) return sources(screen, el.name);
            }, function (e) { show(screen, e.message, true); });
    }

    function options(select, list) {
        var keep = select.value || select.getAttribute("data-selected") || "";
        var v = select.getAttribute("data-value"), t = select.getAttribute("data-text");
        select.innerHTML = "<option value=\"\"></option>";
        list.forEach(function (row) {
            var keys = Object.keys(row), o = document.createElement("option");
            o.value = text(row[v || keys[0]]);
            o.textContent = text(row[t || keys[1] || keys[0]]);
            select.appendChild(o);
        });
        select.value = keep;
    }

    function table(screen, el, list) {
        var columns = el.getAttribute("data-columns");
        columns = columns ? columns.split(",") : list.length ? Object.keys(list[0]) : [];
        var html = "<thead><tr>" + columns.map(function (c) { return "<th>" + esc(c) + "</th>"; }).join("") + "</tr></thead><tbody>";
        list.forEach(function (row, i) {
            html += "<tr data-row=\"" + i + "\">" + columns.map(function (c) { return "<td>" + esc(text(row[c])) + "</td>"; }).join("") + "</tr>";
        });
        el.innerHTML = html + "</tbody>";
        el.onclick = function (e) {
            var tr = e.target.closest("tr[data-row]");
            if (!tr) return;
            fill(screen, list[+tr.getAttribute("data-row")]);
            var detail = el.getAttribute("data-load");
            if (detail) send(screen, "GET", detail).then(function (data) {
                var found = rows(data);
                if (found.length) fill(screen, found[0]);
            }, function (e) { show(screen, e.message, true); });
        };
    }

    function esc(s) {
        return s.replace(/[&<>"]/g, function (c) { return { "&": "&amp;", "<": "&lt;", ">": "&gt;", "\"": "&quot;" }[c]; });
    }

    // Loads the sources, or those whose route or body holds one of the changed fields (a name or a list of names).
    function sources(screen, changed) {
        return Promise.all(Array.prototype.map.call(screen.querySelectorAll("[data-source]"), function (el) {
            var src = el.getAttribute("data-source") + (el.getAttribute("data-body") || "");
            if (changed === undefined || [].concat(changed).some(function (n) { return src.indexOf("{" + n + "}") >= 0; })) return load(screen, el);
        }));
    }

    function act(screen, button) {
        var question = button.getAttribute("data-confirm");
        if (question && !window.confirm(question)) return;
        var method = (button.getAttribute("data-method") || "post").toUpperCase(), data;
        var files = Array.prototype.filter.call(screen.querySelectorAll("input[type=file]"), function (f) { return f.files.length; });
        if (method !== "GET" && files.length) {
            data = new FormData();
            var fieldValues = values(screen, button);
            Object.keys(fieldValues).forEach(function (k) { data.append(k, fieldValues[k]); });
            files.forEach(function (f) { Array.prototype.forEach.call(f.files, function (file) { data.append(f.name, file); }); });
        } else if (method !== "GET") data = body(screen, button);
        send(screen, method, button.getAttribute("data-route"), data).then(function (data) {
            show(screen, typeof data === "string" ? data : data && data.message ? data.message : button.textContent + ": done", false);
            fields(screen).forEach(function (f) {
                var member = f.getAttribute("data-answer");
                if (member && data && typeof data === "object") f.value = text(data[member]);
            });
            var target = button.getAttribute("data-target");
            if (target) table(screen, screen.querySelector(target), rows(data));
            else sources(screen).then(function () {
                var found = data && typeof data === "object" ? rows(data) : [];
                if (found.length) fill(screen, found[0]);
            });
        }, function (e) { show(screen, e.message, true); });
    }

    function open(screen, button) {
        var form = document.createElement("form");
        form.method = button.getAttribute("data-method") || "get";
        form.action = root + button.getAttribute("data-open");
        form.target = "_blank";
        fields(screen).forEach(function (f) {
            if (f.type === "file" || ((f.type === "checkbox" || f.type === "radio") && !f.checked)) return;
            var input = document.createElement("input");
            input.type = "hidden";
            input.name = f.name;
            input.value = f.value;
            form.appendChild(input);
        });
        document.body.appendChild(form);
        form.submit();
        document.body.removeChild(form);
    }

    document.addEventListener("DOMContentLoaded", function () {
        var screens = document.querySelectorAll("[data-screen]");
        if (!screens.length) screens = document.querySelectorAll("main");
        Array.prototype.forEach.call(screens, function (screen) {
            screen.addEventListener("click", function (e) {
                var b = e.target.closest("[data-route],[data-clear],[data-open]");
                if (!b || !screen.contains(b)) return;
                e.preventDefault();
                if (b.hasAttribute("data-open")) open(screen, b);
                else if (b.hasAttribute("data-clear")) fields(screen).forEach(function (f) { f.removeAttribute("data-selected"); if (f.type !== "hidden" || f.name.toUpperCase() === "UPDATE") f.value = ""; });
                else act(screen, b);
            });
            screen.addEventListener("change", function (e) {
                e.target.removeAttribute("data-selected");
                if (e.target.name) sources(screen, e.target.name);
            });
            sources(screen);
        });
    });
})();

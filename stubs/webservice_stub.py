#!/usr/bin/env python3
"""Stand-in for the monitoring web service that Velmetor's engine reports to.

The real service is a server that commands other machines; it is not rebuilt here. This plain
HTTPS SOAP 1.1 endpoint on this machine answers the four operations that the engine calls:

- ReportHeartbeat and ReportTaskStopResult record what came.
- GetTasksAndHighAccuracyModules hands out the tasks and high-accuracy module ids of
  DATA_DIR/open.json (read on every call), each task once, and only tasks of type OnStart when
  OnlyOnStartTasks asks for them:
  {"tasks": [{"TaskId": 1, "TaskType": "Standard", "ModuleIdentifier": "<guid>",
              "StopTask": false, "TaskAsXml": "/"}],
   "highAccuracyModules": ["<guid>"]}
- ReportTaskResult records each result, unzipping a compressed part, and checks MessageHash
  against the text of a whole message (neither NotModified nor a patch with a DiffBaseHash).

A request whose Authentication has an empty CredentialIdentifier, or that it can't read, gets a
non-zero ReturnCode with a message that says why. Every request is recorded as one JSON line in
DATA_DIR/recorded.jsonl. At start it makes its own certificate for localhost in DATA_DIR, trusts it
for Mono with `cert-sync --user`, and prints its address (for the WebServiceUrl setting).

Usage: webservice_stub.py DATA_DIR [PORT]   (PORT 0 or none: a free port)
"""
import base64
import gzip
import hashlib
import http.server
import json
import os
import ssl
import subprocess
import sys
import threading
import xml.etree.ElementTree as ET
from xml.sax.saxutils import escape

NS = "http://www.melsara.com/"
SOAP = "http://schemas.xmlsoap.org/soap/envelope/"
PAYLOAD = {"ReportHeartbeat": "heartbeat", "GetTasksAndHighAccuracyModules": "request",
           "ReportTaskResult": "taskResult", "ReportTaskStopResult": "result"}
EMPTY_GUID = "00000000-0000-0000-0000-000000000000"

lock = threading.Lock()
handed_out = set()


def to_dict(element):
    """An element with children becomes a dict of their local names, one with none its text."""
    children = list(element)
    if not children:
        return element.text or ""
    result = {}
    for child in children:
        name = child.tag.split("}")[-1]
        value = to_dict(child)
        if name in result:
            result[name] = (result[name] if isinstance(result[name], list) else [result[name]]) + [value]
        else:
            result[name] = value
    return result


def xml(name, value):
    if isinstance(value, dict):
        return "<%s>%s</%s>" % (name, "".join(xml(k, v) for k, v in value.items()), name)
    if isinstance(value, list):
        return "<%s>%s</%s>" % (name, "".join(xml(k, v) for k, v in value), name)
    if isinstance(value, bool):
        value = "true" if value else "false"
    return "<%s>%s</%s>" % (name, escape(str(value)), name)


def open_tasks(data_dir, only_on_start):
    try:
        with open(os.path.join(data_dir, "open.json")) as f:
            work = json.load(f)
    except FileNotFoundError:
        work = {}
    tasks = []
    with lock:
        for task in work.get("tasks", []):
            if task["TaskId"] in handed_out or (only_on_start and task.get("TaskType") != "OnStart"):
                continue
            handed_out.add(task["TaskId"])
            tasks.append(("Task", {k: task.get(k, d) for k, d in (("TaskId", 0), ("TaskType", "Standard"),
                          ("ModuleIdentifier", EMPTY_GUID), ("StopTask", False), ("TaskAsXml", ""))}))
    return {"OpenTasks": tasks, "HighAccuracyModules": [("guid", g) for g in work.get("highAccuracyModules", [])]}


def task_result(payload, record):
    """The message as it came, unzipped; a whole one must hash to MessageHash."""
    message = payload.get("MessagePart", "")
    if payload.get("IsMessageCompressed") == "true":
        message = gzip.decompress(base64.b64decode(message)).decode("utf-8")
    record["message"] = message
    whole = payload.get("NotModified") != "true" and not payload.get("DiffBaseHash") \
        and payload.get("TotalNumberOfMessageParts", "0") != "0"
    if whole:
        record["hashMatches"] = hashlib.sha256(message.encode("utf-8")).hexdigest() == payload.get("MessageHash")
        if not record["hashMatches"]:
            return 3, "MessageHash does not match the message"
    return 0, "OK"


class Handler(http.server.BaseHTTPRequestHandler):
    def do_POST(self):
        operation = self.headers.get("SOAPAction", "").strip('"').split("/")[-1]
        record = {"operation": operation}
        extra = {}
        try:
            body = self.rfile.read(int(self.headers.get("Content-Length", 0)))
            wrapper = ET.fromstring(body).find("{%s}Body" % SOAP)[0]
            operation = wrapper.tag.split("}")[-1][:-len("Request")]
            request = to_dict(wrapper)
            payload = request[PAYLOAD[operation]]
            record.update(operation=operation, clientVersion=request.get("clientVersion"), request=payload)
            credential = (payload.get("Authentication") or {}).get("CredentialIdentifier", "") if isinstance(payload, dict) else ""
            if credential.strip() in ("", EMPTY_GUID):
                code, message = 1, "CredentialIdentifier is empty"
            elif operation == "GetTasksAndHighAccuracyModules":
                code, message = 0, "OK"
                extra = open_tasks(self.server.data_dir, payload.get("OnlyOnStartTasks") == "true")
                record["handedOut"] = extra
            elif operation == "ReportTaskResult":
                code, message = task_result(payload, record)
            else:
                code, message = 0, "OK"
        except Exception as e:
            code, message = 2, "The request could not be read: %r" % e
        record.update(returnCode=code, returnMessage=message)
        with lock, open(os.path.join(self.server.data_dir, "recorded.jsonl"), "a") as f:
            f.write(json.dumps(record) + "\n")

        result = {"ReturnCode": code, "ReturnMessage": message}
        if operation in ("ReportTaskResult", "ReportTaskStopResult"):
            result["ActionCode"] = "None"
        result.update(extra if code == 0 else {})
        answer = ('<?xml version="1.0" encoding="utf-8"?><soap:Envelope xmlns:soap="%s"><soap:Body>'
                  '<%sResponse xmlns="%s">%s</%sResponse></soap:Body></soap:Envelope>'
                  % (SOAP, operation, NS, xml(operation + "Result", result), operation)).encode("utf-8")
        self.send_response(200)
        self.send_header("Content-Type", "text/xml; charset=utf-8")
        self.send_header("Content-Length", str(len(answer)))
        self.end_headers()
        self.wfile.write(answer)

    def log_message(self, format, *args):
        pass


def main():
    data_dir = os.path.abspath(sys.argv[1])
    port = int(sys.argv[2]) if len(sys.argv) > 2 else 0
    os.makedirs(data_dir, exist_ok=True)
    cert, key = os.path.join(data_dir, "cert.pem"), os.path.join(data_dir, "key.pem")
    subprocess.run(["openssl", "req", "-x509", "-newkey", "rsa:2048", "-nodes", "-keyout", key, "-out", cert,
                    "-days", "30", "-subj", "/CN=localhost", "-addext", "subjectAltName=DNS:localhost,IP:127.0.0.1"],
                   check=True, capture_output=True)
    # cert-sync replaces the certificates that it trusted before; when the old one has the same
    # subject (CN=localhost), the first run leaves Mono's BTLS store empty and the second fills it.
    for _ in range(2):
        subprocess.run(["cert-sync", "--user", cert], check=True, capture_output=True)
    server = http.server.ThreadingHTTPServer(("127.0.0.1", port), Handler)
    server.data_dir = data_dir
    context = ssl.SSLContext(ssl.PROTOCOL_TLS_SERVER)
    context.load_cert_chain(cert, key)
    server.socket = context.wrap_socket(server.socket, server_side=True)
    print("https://localhost:%d/WebService.asmx" % server.server_address[1], flush=True)
    server.serve_forever()


if __name__ == "__main__":
    main()

#!/usr/bin/env python3
"""A plain stand-in for the SystemService SOAP (ASMX) web service that the
service's proxy (src/SystemService/Reference.cs) calls, used by this
project's runs and tests.

    python3 stubs/systemservice/server.py --port PORT --record FILE

Listens on 127.0.0.1 (port 0 picks a free one; the line printed on start
gives it).  Every SOAP 1.1 call, whatever its method (SubmitReloadIIS,
GetClientServerInfo, ...), adds one UTF-8 line to FILE, flushed at once:

    Method<TAB>value1<TAB>value2...

the values being the method element's children in document order (an
argument the proxy sent as null is left out), with tabs and line breaks
in them turned into spaces.  The answer is the empty <MethodResponse/>;
a request that is not such a SOAP call gets a SOAP Fault with status 500.
"""
import argparse
import http.server
import re
import sys
import threading
import xml.etree.ElementTree as ET

ENVELOPE = ('<?xml version="1.0" encoding="utf-8"?>'
            '<soap:Envelope xmlns:soap="http://schemas.xmlsoap.org/soap/envelope/"'
            ' xmlns:xsi="http://www.w3.org/2001/XMLSchema-instance"'
            ' xmlns:xsd="http://www.w3.org/2001/XMLSchema">'
            '<soap:Body>%s</soap:Body></soap:Envelope>')


def local(tag):
    return tag.rsplit('}', 1)[-1]


def parse_call(body):
    """The method name and argument values of a SOAP request, or ValueError."""
    try:
        root = ET.fromstring(body)
    except ET.ParseError as e:
        raise ValueError('The request is not well-formed XML: %s' % e)
    bodies = [e for e in root if local(e.tag) == 'Body']
    if local(root.tag) != 'Envelope' or not bodies or len(bodies[0]) == 0:
        raise ValueError('The request is not a SOAP envelope with a call in its Body.')
    call = bodies[0][0]
    values = [re.sub(r'[\t\r\n]', ' ', ''.join(arg.itertext())) for arg in call]
    return local(call.tag), values


class Handler(http.server.BaseHTTPRequestHandler):
    protocol_version = 'HTTP/1.1'  # keep-alive; Expect: 100-continue is answered by the base class

    def read_body(self):
        if 'chunked' in self.headers.get('Transfer-Encoding', '').lower():
            data = b''
            while True:
                size = int(self.rfile.readline().split(b';')[0], 16)
                if size == 0:
                    while self.rfile.readline().strip():  # trailers
                        pass
                    return data
                data += self.rfile.read(size + 2)[:size]
        return self.rfile.read(max(0, int(self.headers.get('Content-Length') or 0)))

    def answer(self, status, inner):
        data = (ENVELOPE % inner).encode('utf-8')
        self.send_response(status)
        self.send_header('Content-Type', 'text/xml; charset=utf-8')
        self.send_header('Content-Length', str(len(data)))
        if status != 200:
            self.send_header('Connection', 'close')  # the request may not have been read whole
        self.end_headers()
        self.wfile.write(data)

    def do_POST(self):
        try:
            method, values = parse_call(self.read_body())
        except ValueError as e:
            fault = ('<soap:Fault><faultcode>soap:Client</faultcode>'
                     '<faultstring>%s</faultstring><detail /></soap:Fault>')
            text = str(e).replace('&', '&amp;').replace('<', '&lt;').replace('>', '&gt;')
            self.answer(500, fault % text)
            return
        with self.server.lock:
            self.server.record.write('\t'.join([method] + values) + '\n')
            self.server.record.flush()
        self.answer(200, '<%sResponse xmlns="http://tempuri.org/" />' % method)

    def log_message(self, format, *args):
        pass  # quiet: FILE is the log


def main():
    parser = argparse.ArgumentParser(description='SystemService SOAP stand-in')
    parser.add_argument('--port', type=int, required=True)
    parser.add_argument('--record', required=True, help='file that gets one line per call')
    args = parser.parse_args()
    server = http.server.ThreadingHTTPServer(('127.0.0.1', args.port), Handler)
    server.daemon_threads = True
    server.lock = threading.Lock()
    server.record = open(args.record, 'a', encoding='utf-8', newline='\n')
    print('SystemService stand-in listening on http://127.0.0.1:%d/ recording to %s'
          % (server.server_address[1], args.record), flush=True)
    try:
        server.serve_forever()
    except KeyboardInterrupt:
        pass


if __name__ == '__main__':
    sys.exit(main())

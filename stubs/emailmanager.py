#!/usr/bin/env python3
# Sustituto local de la API 1.0 de Email Manager (http://api.emailmanager.com/1.0/), que no se
# alcanza desde aqui. No es el servidor real: lo escribimos a partir de las llamadas y lecturas de
# src/API_V1_.cs. Atiende como un proxy HTTP (el programa lo alcanza con http_proxy), guarda en
# memoria lo que se le dice mientras corre y responde en el XML que API_V1_ lee con DataSet.ReadXml.
# contactBatchCreate separa las direcciones de metadata con comas, las comprueba solo con check=true
# y responde por cada una <contact><metadata/><create/><update/><info/></contact>, como anota API_V1_.
#
# Uso: python3 stubs/emailmanager.py PUERTO DOMINIO USUARIO PASSWORD
import sys
import threading
import uuid
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import parse_qs, urlsplit
from xml.sax.saxutils import escape

MENSAJES = {
    1: {"es": "Autenticación fallida", "en": "Authentication failed"},
    2: {"es": "Apikey inválida o vencida", "en": "Invalid or expired apikey"},
    3: {"es": "Método desconocido", "en": "Unknown method"},
    4: {"es": "Contacto inexistente", "en": "Unknown contact"},
    5: {"es": "Dirección de correo inválida", "en": "Invalid email address"},
}

cuenta = tuple(sys.argv[2:5])
apikeys = set()
contactos = {}  # cid -> {"email", "name", "group_id"}
grupos = set()
candado = threading.Lock()


class ErrorApi(Exception):
    def __init__(self, codigo, detalle=""):
        super().__init__(codigo)
        self.codigo = codigo
        self.detalle = detalle


def fila(tabla, *columnas):
    return "<%s>%s</%s>" % (tabla, "".join("<%s>%s</%s>" % (c, escape(str(v)), c) for c, v in columnas), tabla)


def authentLogin(p):
    if (p.get("domain"), p.get("username"), p.get("password")) != cuenta:
        raise ErrorApi(1)
    apikey = uuid.uuid4().hex
    apikeys.add(apikey)
    return fila("authent", ("apikey", apikey))


def authentLogout(p):
    apikeys.discard(p["apikey"])
    return fila("authent", ("logout", "true"))


def exceptions(p):
    idioma = p.get("language") if p.get("language") in ("es", "en") else "es"
    return "".join(fila("exception", ("code", c), ("message", m[idioma])) for c, m in MENSAJES.items())


def contactBatchCreate(p):
    respuesta = ""
    for email in [e.strip() for e in p.get("metadata", "").split(",") if e.strip()]:
        if p.get("check") == "true" and ("@" not in email or " " in email):
            respuesta += fila("contact", ("metadata", email), ("create", "false"), ("update", ""), ("info", MENSAJES[5]["es"] + ": " + email))
            continue
        grupos.add(p.get("group_id", ""))
        cid = next((c for c, d in contactos.items() if d["email"] == email), None)
        if cid is None:
            cid = len(contactos) + 1
            contactos[cid] = {"email": email, "name": "", "group_id": p.get("group_id", "")}
        respuesta += fila("contact", ("metadata", email), ("create", "true"), ("update", ""), ("info", cid))
    return respuesta


def contactCount(p):
    return fila("contact", ("count", len(contactos)))


def contacts(p):
    lista = [(c, d) for c, d in sorted(contactos.items()) if not p.get("email") or d["email"] == p["email"]]
    inicio = int(p.get("begin") or 0)
    lista = lista[inicio:inicio + int(p["limit"])] if p.get("limit") else lista[inicio:]
    return "".join(fila("contact", ("cid", c), ("email", d["email"]), ("name", d["name"]), ("group_id", d["group_id"])) for c, d in lista)


def contactUpdate(p):
    cid = int(p.get("cid") or 0)
    if cid not in contactos:
        raise ErrorApi(4, str(cid))
    contactos[cid].update(name=p.get("name", ""), email=p.get("email", ""))
    return fila("contact", ("cid", cid))


def groups(p):
    return "".join(fila("group", ("group_id", g)) for g in sorted(grupos))


METODOS = {f.__name__: f for f in (authentLogin, authentLogout, exceptions, contactBatchCreate,
                                   contactCount, contacts, contactUpdate, groups)}


class Atencion(BaseHTTPRequestHandler):
    def do_GET(self):
        p = {k: v[0] for k, v in parse_qs(urlsplit(self.path).query).items()}
        metodo = p.get("method", "")
        try:
            with candado:
                if metodo not in METODOS:
                    raise ErrorApi(3, metodo)
                if metodo != "authentLogin" and p.get("apikey") not in apikeys:
                    raise ErrorApi(2)
                cuerpo = METODOS[metodo](p)
        except ErrorApi as e:
            cuerpo = fila("error", ("code", e.codigo), ("description", (MENSAJES[e.codigo]["es"] + " " + e.detalle).strip()))
        datos = ('<?xml version="1.0" encoding="UTF-8"?><response>%s</response>' % cuerpo).encode("utf-8")
        self.send_response(200)
        self.send_header("Content-Type", "text/xml; charset=utf-8")
        self.send_header("Content-Length", str(len(datos)))
        self.end_headers()
        self.wfile.write(datos)


if __name__ == "__main__":
    ThreadingHTTPServer(("127.0.0.1", int(sys.argv[1])), Atencion).serve_forever()

# Stand-in for SQL Server, not the real one: enough TDS on 127.0.0.1:1433 for FuncoesSQL, run by SQLite (see README).
import os, socketserver, sqlite3, struct, subprocess, sys, tempfile, threading

COLACAO = bytes.fromhex('0904d00034')

def token(tipo, corpo):
    return struct.pack('<BH', tipo, len(corpo)) + corpo

def texto(s, tamanho='B'):
    b = s.encode('utf-16le')
    return struct.pack('<' + tamanho, len(b) // 2) + b

def done(estado, linhas=0):
    return struct.pack('<BHHQ', 0xFD, estado, 0, linhas)

def envchange(tipo, novo=b'', velho=b''):
    return token(0xE3, bytes([tipo, len(novo)]) + novo + bytes([len(velho)]) + velho)

def valor(v, inteiro):
    if v is None:
        return b'\0' if inteiro else b'\xff\xff'
    if inteiro:
        return struct.pack('<Bq', 8, v)
    b = str(v).encode('utf-16le')
    return struct.pack('<H', len(b)) + b

class Conexao(socketserver.StreamRequestHandler):
    def handle(self):
        while True:
            estado, dados = 0, b''
            while not estado & 1:
                cabecalho = self.rfile.read(8)
                if len(cabecalho) < 8:
                    return
                tipo, estado, tamanho = struct.unpack_from('>BBH', cabecalho)
                dados += self.rfile.read(tamanho - 8)
            resposta = self.responder(tipo, dados)
            for i in range(0, len(resposta), 4088):
                parte = resposta[i:i + 4088]
                self.wfile.write(struct.pack('>BBH4x', 4, i + 4088 >= len(resposta), len(parte) + 8) + parte)

    def responder(self, tipo, dados):
        if tipo == 0x12:
            return bytes.fromhex('00000b0006 0100110001 ff') + bytes(6) + b'\2'
        if tipo == 0x10:
            inicio, tamanho = struct.unpack_from('<HH', dados, 68)
            nome = dados[inicio:inicio + 2 * tamanho].decode('utf-16le')
            self.banco = sqlite3.connect(os.path.join(PASTA, nome + '.db'), isolation_level=None)
            return envchange(7, COLACAO) + token(0xAD, b'\1\x74\0\0\4' + bytes(5)) + done(0)
        p = struct.unpack_from('<I', dados)[0]
        if tipo == 1:
            return self.executar(dados[p:].decode('utf-16le'), {})
        if tipo == 3:
            valores, p = [], p + 6
            while p < len(dados):
                nome = dados[p + 1:p + 1 + 2 * dados[p]].decode('utf-16le')
                p += 2 * dados[p] + 12
                tamanho = struct.unpack_from('<H', dados, p - 2)[0]
                valores.append((nome[1:], dados[p:p + tamanho].decode('utf-16le')))
                p += tamanho
            return self.executar(valores[0][1], dict(valores[2:]))
        pedido = dados[p]
        if pedido == 5:
            self.banco.execute('BEGIN')
            return envchange(8, bytes(8)) + done(0)
        if self.banco.in_transaction:
            self.banco.execute('COMMIT' if pedido == 7 else 'ROLLBACK')
        return envchange(pedido + 2, b'', bytes(8)) + done(0)

    def executar(self, sql, valores):
        comandos, atual = [], ''
        for parte in sql.split(';'):
            atual += parte + ';'
            if sqlite3.complete_statement(atual):
                comandos += [atual] if atual.strip('; \r\n\t') else []
                atual = ''
        saida = b''
        for i, comando in enumerate(comandos):
            try:
                cursor = self.banco.execute(comando, valores)
                linhas = cursor.fetchall()
            except sqlite3.Error as e:
                erro = struct.pack('<IBB', 50000, 1, 16) + texto(str(e), 'H') + b'\0\0'
                return saida + token(0xAA, erro + struct.pack('<I', 1)) + done(2)
            if cursor.description:
                inteiros = [all(type(l[c]) in (int, type(None)) for l in linhas) for c in range(len(cursor.description))]
                saida += struct.pack('<BH', 0x81, len(inteiros))
                for coluna, inteiro in zip(cursor.description, inteiros):
                    saida += struct.pack('<IH', 0, 1) + (b'\x26\x08' if inteiro else b'\xe7\xa0\x0f' + COLACAO) + texto(coluna[0])
                for l in linhas:
                    saida += b'\xd1' + b''.join(valor(v, c) for v, c in zip(l, inteiros))
            saida += done(0x10 | (i < len(comandos) - 1), max(cursor.rowcount, len(linhas)))
        return saida or done(0)

class Servidor(socketserver.ThreadingTCPServer):
    allow_reuse_address = daemon_threads = True

with tempfile.TemporaryDirectory() as PASTA:
    esquema = os.path.join(os.path.dirname(__file__), '../src/Apontador/HELPWEB3.sql')
    sqlite3.connect(os.path.join(PASTA, 'HELPWEB3.db')).executescript(open(esquema).read())
    threading.Thread(target=Servidor(('127.0.0.1', 1433), Conexao).serve_forever, daemon=True).start()
    sys.exit(subprocess.call(sys.argv[1:], env=dict(os.environ, APONTADOR_SERVIDOR='127.0.0.1')))

[Option]
ICBody = NX11FS20A
Client = Quaneno

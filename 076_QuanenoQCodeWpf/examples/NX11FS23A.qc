[Option]
ICBody = NX11FS23A
Client = Quaneno

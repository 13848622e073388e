[Option]
ICBody = NX11FS22B
Client = Quaneno

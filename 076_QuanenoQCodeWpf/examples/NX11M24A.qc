[Option]
ICBody = NX11M24A
Client = Quaneno

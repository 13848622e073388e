[Option]
ICBody = NX11P22A
Client = Quaneno

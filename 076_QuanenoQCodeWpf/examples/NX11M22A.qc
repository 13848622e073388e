[Option]
ICBody = NX11M22A
Client = Quaneno

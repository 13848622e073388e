[Option]
ICBody = Nx13FM64A
Client = Quaneno

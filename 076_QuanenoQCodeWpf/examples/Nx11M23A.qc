[Option]
ICBody = Nx11M23A
Client = Quaneno

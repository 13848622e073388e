[Option]
ICBody = Nx11M25A
Client = Quaneno

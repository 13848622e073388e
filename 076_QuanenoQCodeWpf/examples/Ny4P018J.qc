[Option]
ICBody = Ny4P018J
Client = Quaneno

[Option]
ICBody = Ny6P025J
Client = Quaneno

[Option]
ICBody = Ny6P085J
Client = Quaneno

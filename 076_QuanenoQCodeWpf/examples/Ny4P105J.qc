[Option]
ICBody = Ny4P105J
Client = Quaneno

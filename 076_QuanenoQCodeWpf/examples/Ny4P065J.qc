[Option]
ICBody = Ny4P065J
Client = Quaneno

[Option]
ICBody = Ny4P165J
Client = Quaneno

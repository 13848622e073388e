[Option]
ICBody = Ny4P018C
Client = Quaneno

[Option]
ICBody = Ny4P045J
Client = Quaneno

[Option]
ICBody = Ny4P045C
Client = Quaneno
